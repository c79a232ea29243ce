/*
 * Builds a blurred snapshot for a RawImage. On each enable it renders the main camera's chosen
 * layers into a screen-sized render texture, blurs that texture in place over a number of passes
 * and shows it. MakeBlur ping-pongs between two temporary textures with four-tap blits and copies
 * the last result back into the target. The render texture is created on the first enable and
 * released on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    public class Blur : BaseMonoBehaviour
    {
        private bool isInitialized;
        private Camera mainCamera;
        private RawImage image;
        private RenderTexture rt;
        [SerializeField] private Material blurMaterial;
        [SerializeField] private LayerMask layerMask;
        /// <summary>
        /// Number of blur passes handed to MakeBlur; 0 leaves the capture unblurred.
        /// </summary>
        [SerializeField] private int factor;

        void Start()
        {
        }

        private void Init()
        {
            var resolution = CameraUtils.GetGameSize();
            // Sized to the screen at the first enable and not resized afterwards; 24 is the depth
            // buffer bit count.
            rt = new RenderTexture((int) resolution.x, (int) resolution.y, 24);
            image = GetComponent<RawImage>();
            mainCamera = Camera.main;

            this.isInitialized = true;
        }

        public void OnEnable()
        {
            if (!this.isInitialized)
            {
                this.Init();
            }
            // Rebakes on every enable, so the image shows the scene as it is each time it appears.
            this.Bake();
        }

        public void OnDestroy()
        {
            if (rt != null)
            {
                rt.Release();
            }
        }

        private void Bake()
        {
            var resolution = CameraUtils.GetGameSize();

            // Camera state is restored right after the render, so the camera goes on drawing its
            // usual layers to the screen.
            var prevMask = mainCamera.cullingMask;
            mainCamera.cullingMask = layerMask;
            mainCamera.targetTexture = rt;
            mainCamera.Render();
            mainCamera.targetTexture = null;
            mainCamera.cullingMask = prevMask;

            MakeBlur(rt, factor, blurMaterial);
            image.texture = rt;
            // 1/width and 1/height of the screen; at 1920x1080 that is about (0.00052, 0.00093).
            image.material.SetVector("_PixelOffset", new Vector4(1 / resolution.x, 1 / resolution.y, 3, 3));
        }

        public static void MakeBlur(RenderTexture target, int iterations, Material blurMaterial)
        {
            var rtW = target.width;
            var rtH = target.height;

            var buffer = RenderTexture.GetTemporary(rtW, rtH);
            var buffer2 = RenderTexture.GetTemporary(rtW, rtH);

            // Copying discards target's contents, but target is only written again at the end.
            CopyTexture(target, buffer); // copy

            bool oddEven = true;
            // Even passes read buffer into buffer2, odd passes the reverse. E.g. 3 passes:
            // buffer→buffer2, buffer2→buffer, buffer→buffer2, leaving oddEven false, so buffer2 is
            // copied back.
            for (int i = 0; i != iterations; i++)
            {
                if (oddEven)
                {
                    PerformBlurIteration(buffer, buffer2, blurMaterial, i);
                }
                else
                {
                    PerformBlurIteration(buffer2, buffer, blurMaterial, i);
                }
                oddEven = !oddEven;
            }

            // oddEven true means the last pass wrote buffer, including when no pass ran.
            if (oddEven)
            {
                CopyTexture(buffer, target); // copy
            }
            else
            {
                CopyTexture(buffer2, target); // copy
            }

            // Both temporaries go back to Unity's pool; the result is already in target.
            RenderTexture.ReleaseTemporary(buffer); // free
            RenderTexture.ReleaseTemporary(buffer2); // free
        }

        private static void PerformBlurIteration(RenderTexture source, RenderTexture dest,
            Material material, int iteration, float blurSpread = 0)
        {
            // MakeBlur never passes blurSpread, so every pass samples at ±0.5.
            var off = 0.5f + iteration*blurSpread;
            // Discarding marks old contents as not needed, since dest is fully overwritten and
            // source is not read again.
            dest.DiscardContents();
            Graphics.BlitMultiTap(source, dest, material,
                new Vector2(-off, -off),
                new Vector2(-off, off),
                new Vector2(off, off),
                new Vector2(off, -off)
                );

            source.DiscardContents();
        }

        public static void CopyTexture(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination); // copy
            // Callers must not read source after this.
            source.DiscardContents();
        }
    }
}
