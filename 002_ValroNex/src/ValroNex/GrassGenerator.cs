/*
 * Generates grass content at runtime. One method merges many copies of a single mesh into one
 * randomly scattered patch. The other makes a small greyscale Perlin-noise texture from a random
 * noise offset.
 */
using UnityEngine;

namespace ValroNex
{
    [Discord.InjectableSceneObject]
    public class GrassGenerator : BaseMonoBehaviour
    {
        [SerializeField]
        private Mesh grassMesh;

        public Mesh GenerateGrassPatch(int grassNumber, float scaleFactor)
        {
            // The temporary object only holds a transform. Its rotation and scale stay fixed, and
            // only its position changes per copy.
            var g = new GameObject();
            g.transform.eulerAngles = new Vector3(-45, 45, 0);
            g.transform.localScale = Vector3.one * scaleFactor;

            // A grassNumber of 0 gives an empty combine array. A negative count makes the array
            // allocation throw.
            var combine = new CombineInstance[grassNumber];

            for(int i = 0; i != grassNumber; ++i)
            {
                // Position is set on the scaled object itself, so copies stay within ±5 on x and z
                // whatever the scale. With scaleFactor 2, each blade doubles but the spread does
                // not.
                g.transform.position = new Vector3(UnityEngine.Random.Range(-5f,5f), 2, UnityEngine.Random.Range(-5f, 5f));
                combine[i] = new CombineInstance { mesh = grassMesh, transform = g.transform.localToWorldMatrix };
            }

            var mesh = new Mesh();
            mesh.CombineMeshes(combine);
            Object.Destroy(g);

            return mesh;
        }

        public Texture2D GenerateGrassOffsetMap()
        {
            var tex = new Texture2D(16, 16);
            // The random integer offsets move sampling to a different part of the noise field on
            // each call.
            int startX = UnityEngine.Random.Range(0, 1000000);
            int startY = UnityEngine.Random.Range(0, 1000000);

            for (int i = 0; i != 16; ++i)
            {
                for (int j = 0; j != 16; ++j)
                {
                    // i/16 keeps each axis within one noise unit. For example, i=8 samples at
                    // startX+0.5.
                    float val = Mathf.PerlinNoise(startX + i / 16f, startY + j / 16f);
                    var col = new Color(val, val, val, 1);
                    tex.SetPixel(i, j, col);
                }
            }

            tex.Apply();
            return tex;
        }
    }
}
