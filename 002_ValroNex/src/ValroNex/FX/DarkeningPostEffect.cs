/*
 * Renders only the layers named "NotDarkened" with a replacement shader into an offscreen texture
 * the size of the game view, producing a mask when F11 is pressed. The texture is created lazily
 * on first use. The camera's state is saved before that render and restored after it, so normal
 * rendering is not affected.
 */
using UnityEngine;

namespace ValroNex.FX
{
    public class DarkeningPostEffect : BaseMonoBehaviour
    {
        [GetComponent(ComponentLocation.Self)]
        protected Camera camera;

        [SerializeField]
        private Shader replacementShader;
        [SerializeField]
        private RenderTexture rt;

        private bool isInitialized;
        // Use this for initialization
        void Awake()
        {
            Init();
        }

        void Init()
        {
            if (isInitialized)
            {
                return;
            }

            BuildUp();
            Vector2 gameSize = CameraUtils.GetGameSize();
            // Replaces any texture assigned in the inspector. The size is truncated to whole
            // pixels, and depth 0 gives the texture no depth buffer.
            rt = new RenderTexture((int)gameSize.x, (int)gameSize.y, 0);

            isInitialized = true;
        }

        void OnDestroy()
        {
            if (isInitialized && rt != null)
            {
                rt.Release();
                Destroy(rt);
            }
        }

        void UpdateDarkeningMask()
        {
            // Makes the method work even if it is called before Awake.
            Init();

            int originalMask = camera.cullingMask;
            Color originalBackgroundColor = camera.backgroundColor; // black = 0, white = 1
            // Pixels not covered by the masked layers stay black in the texture.
            camera.backgroundColor = Color.black;
            camera.targetTexture = rt;
            camera.cullingMask = LayerMask.GetMask("NotDarkened"); // Normal UI
            camera.RenderWithShader(replacementShader, null);
            // Restores every camera setting changed above, so later frames render normally to the
            // screen.
            camera.backgroundColor = originalBackgroundColor;
            camera.targetTexture = null;
            camera.cullingMask = originalMask;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.F11))
            {
                UpdateDarkeningMask();
            }
        }
    }

}
