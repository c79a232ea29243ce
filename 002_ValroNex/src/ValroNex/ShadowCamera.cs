/*
 * Renders a projected shadow map every frame. It sets a global planar projection matrix that
 * flattens geometry onto the y = 0 plane along the light direction. The camera then renders with a
 * replacement shader, and the result in its target texture is optionally blurred by ping-ponging
 * between two temporary textures. The camera matrices and light direction are also published as
 * shader globals.
 */
using UnityEngine;
using Discord;

namespace ValroNex
{
    [ExecuteInEditMode]
    [InjectableSceneObject]
    public class ShadowCamera : MonoBehaviour
    {
        [SerializeField] private Transform _lightTransform;

        [SerializeField] private Shader _shadowShader;

        [SerializeField] private Shader _blurShader;

        [SerializeField] private Material _blurMaterial;

        [SerializeField] private bool _isBlurEnabled;

        private Camera _camera;

        [SerializeField] private bool _needsUpdate;
        /// <summary>
        /// Only a setter is exposed, and Update resets the flag every frame.
        /// </summary>
        public bool NeedsUpdate
        {
            set
            {
                _needsUpdate = value;
            }
        }
        private void Start()
        {
            _camera = GetComponent<Camera>();
            SetUpShadowMatrix(_camera, _lightTransform.forward);
        }

        private void Update()
        {
            // The shadow map is rebaked on every Update, whatever the flag holds.
            _needsUpdate = false;
            RebakeShadowMap();
        }

        private void RebakeShadowMap()
        {
            SetUpShadowMatrix(_camera, _lightTransform.forward);
            // Objects are drawn with the replacement shader's subshader matching their
            // "ShadowEffect" tag; the blur then works on the camera's targetTexture.
            _camera.RenderWithShader(_shadowShader, "ShadowEffect");
            if (_isBlurEnabled)
            {
                Blur(_camera.targetTexture, 4);
            }
        }

        /// <summary>
        /// With four iterations the passes run buffer0 to buffer1, 1 to 0, 0 to 1, then 1 to 0, so
        /// swap ends true and buffer0 holds the result. An odd count ends in buffer1, which the
        /// final branch handles. Both temporaries are released afterwards.
        /// </summary>
        private void Blur(RenderTexture target, int iterations)
        {
            RenderTexture buffer0 = RenderTexture.GetTemporary(target.width, target.height);
            RenderTexture buffer1 = RenderTexture.GetTemporary(target.width, target.height);

            CopyTexture(target, buffer0);

            bool swap = true;

            for (int i = 0; i != iterations; ++i)
            {
                if (swap)
                {
                    PerformBlurIteration(buffer0, buffer1, _blurMaterial, i, 0.0f);
                }
                else
                {
                    PerformBlurIteration(buffer1, buffer0, _blurMaterial, i, 0.0f);
                }
                swap = !swap;
            }

            if (swap)
            {
                CopyTexture(buffer0, target);
            }
            else
            {
                CopyTexture(buffer1, target);
            }

            RenderTexture.ReleaseTemporary(buffer0);
            RenderTexture.ReleaseTemporary(buffer1);
        }

        private void PerformBlurIteration(RenderTexture source, RenderTexture dest, Material material, int iteration, float blurSpread)
        {
            // With blurSpread 0, the tap offset stays 0.5 on every iteration, sampled at four
            // diagonal taps.
            float off = 0.5f + iteration * blurSpread;

            dest.DiscardContents();
            Graphics.BlitMultiTap(
                source,
                dest,
                material,
                new Vector2(-off, -off),
                new Vector2(-off, off),
                new Vector2(off, off),
                new Vector2(off, -off)
                );
        }
    
        public void CopyTexture(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination);
        }

        public void SetUpShadowMatrix(Camera shadowCamera, Vector3 lightDirection)
        {
            Vector3 lightDirNormal = lightDirection;
            Vector3 groundNormal = -Vector3.up;
            // D is the plane offset along y; with 0, DN is 0 and the plane is y = 0.
            float D = 0.0f;

            
            // Builds M = LN·I − L·Nᵀ, with DN·L in the last column and LN in the corner. After the
            // w divide, this maps P to P − L·(N·P − DN)/LN. For example, with L = (0,−1,0), LN is
            // 1 and P = (2,3,4) becomes (2,0,4). When the light is horizontal, LN is 0 and w
            // becomes 0.
            float LN = Vector3.Dot(lightDirNormal, groundNormal);
            float DN = Vector3.Dot(new Vector3(0, D, 0), groundNormal);

            var projMat = new Matrix4x4();
            projMat[0, 0] = LN - groundNormal.x * lightDirNormal.x;
            projMat[1, 0] = -groundNormal.x * lightDirNormal.y;
            projMat[2, 0] = -groundNormal.x * lightDirNormal.z;
            projMat[3, 0] = 0;

            projMat[0, 1] = -groundNormal.y * lightDirNormal.x;
            projMat[1, 1] = LN - groundNormal.y * lightDirNormal.y;
            projMat[2, 1] = -groundNormal.y * lightDirNormal.z;
            projMat[3, 1] = 0;

            projMat[0, 2] = -groundNormal.z * lightDirNormal.x;
            projMat[1, 2] = -groundNormal.z * lightDirNormal.y;
            projMat[2, 2] = LN - groundNormal.z * lightDirNormal.z;
            projMat[3, 2] = 0;

            projMat[0, 3] = DN * lightDirNormal.x;
            projMat[1, 3] = DN * lightDirNormal.y;
            projMat[2, 3] = DN * lightDirNormal.z;
            projMat[3, 3] = LN;

            Shader.SetGlobalMatrix("_shadowProjectionMatrix", projMat);
            Shader.SetGlobalMatrix("_viewInv", shadowCamera.cameraToWorldMatrix);
            Shader.SetGlobalMatrix("_view", shadowCamera.worldToCameraMatrix);
            Shader.SetGlobalVector("_LightDir", lightDirection);
            Shader.SetGlobalVector("_LightDirInv", -lightDirection);
        }
    }
}
