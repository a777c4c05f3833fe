/*
 * Watches the frame rate and, the first time it falls below 22, switches to the quality level
 * named "Low" and gives the Water object a tinted transparent sand material. The done flag limits
 * this to once per component.
 */
using UnityEngine;

public class PerformanceTweak : MonoBehaviour
{
    public HUDFPS fpsCounter;

    public Color color;

    private bool done;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!done && fpsCounter.GetFPS() < 22)
        {
            // turn down graphics quality
            for (int i = 0; i < QualitySettings.names.Length; i++)
            {
                // If no quality level is named "Low", the quality setting stays as it was.
                if (QualitySettings.names[i] == "Low")
                {
                    QualitySettings.SetQualityLevel(i, true);
                    break;
                }
            }

            // make a transparent sand
         
            GameObject water = GameObject.Find("Water");
            water.renderer.material.shader = Shader.Find("Transparent/Diffuse");
            water.renderer.material.mainTexture = (Texture2D)Resources.Load("sand");
            water.renderer.material.color = color;

            // Set even when no "Low" level exists, so the check never runs again.
            done = true;
        }
        
    }

}
