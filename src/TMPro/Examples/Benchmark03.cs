/*
 * Creates NumberOfNPC text objects in Start, all at the world origin and all showing a yellow "@"
 * at font size 96. SpawnType 0 gives each one a TextMeshPro component, and any other value gives a
 * legacy TextMesh drawn with TheFont, so the two renderers carry the same load.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {

        public int SpawnType = 0;

        public Font TheFont;

        public int NumberOfNPC = 12;

        void Awake()
        {
        }


        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {

                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    // Every object sits at the same position, so the glyphs overlap exactly.
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro text = go.AddComponent<TextMeshPro>();
                    text.alignment = TextAlignmentOptions.Center;
                    text.fontSize = 96;
                    text.text = "@";
                    text.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh text = go.AddComponent<TextMesh>();
                    // TheFont is read only on this branch and must be assigned for any SpawnType
                    // other than 0; its material goes on the renderer so the glyphs draw from the
                    // font's texture.
                    text.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    text.font = TheFont;
                    text.anchor = TextAnchor.MiddleCenter;
                    text.fontSize = 96;
                    text.color = new Color32(255, 255, 0, 255);
                    text.text = "@";
                }
            }
        }

    }
}
