/*
 * Builds a 512 by 512 grayscale texture once at startup and saves it as a PNG asset; each pixel's
 * brightness is |sin(x*y)|, so row and column zero stay black.
 */
using UnityEngine;
using System.IO;

public class TextureCreatorScript : MonoBehaviour
{
    Texture2D tex;
    Color texColor;
    int texwidth;
    int texheight;

	// Use this for initialization
	void Start ()
    {
        texwidth = 512;
        texheight = 512;
        tex = new Texture2D(texwidth,texheight);

        for (int y = 0; y < texheight; y++)
        {
            for (int x = 0; x < texwidth; x++)
            {
                texColor = new Color(
                    Mathf.Abs (Mathf.Sin (x*y)), 
				    Mathf.Abs (Mathf.Sin (x*y)),
				    Mathf.Abs (Mathf.Sin (x*y)));

                tex.SetPixel(x, y, texColor);
            }
        }

        byte[] bits = tex.EncodeToPNG();

        // The file is written only when encoding produced data.
        if(bits != null)
            File.WriteAllBytes("Assets/Textures/generatedTexture.png", bits);
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
