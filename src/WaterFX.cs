/*
 * Drives a water surface: it scrolls the surface texture while visible. When the object held in
 * theEyes enters or leaves the trigger, it fades the global fog toward or away from the water's
 * fog. Scene fog values are saved on entry and restored after exit. The shared fading flag keeps a
 * single fade coroutine running, and resetting fade restarts its progress from inside the loop.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public partial class WaterFX : MonoBehaviour
{
	public WaterFX() {
		theFogDensity = 0.05f;
		flow = true;
	}
	
	public virtual void Start()
	{
		if (useCameraBackgroundColor)
			theFogColor = Camera.main.backgroundColor;
		// The material's density is scaled by murkeyness, while the global fog fade uses
		// theFogDensity unscaled.
		renderer.material.SetFloat("_FogDensity", theFogDensity * murkeyness);
		renderer.material.SetColor("_FogColor", theFogColor);
	}
	
	public virtual void OnBecameVisible()
	{
		flow = true;
		StartCoroutine("Flow");
	}
	
	public virtual void OnBecameInvisible()
	{
		flow = false;
		StopCoroutine("Flow");
	}
	
	public virtual IEnumerator Flow()
	{
		if (flowSpeed >= 0.001f)
		{
			while (flow)
			{
				renderer.material.mainTextureOffset += flowStep;
				// With flowSpeed 4, the offset moves by flowStep every 0.25 s; speeds below 0.001
				// skip scrolling entirely.
				yield return new WaitForSeconds(1/flowSpeed);
			}
		}
	}
	
		
	public virtual void OnTriggerEnter (Collider Other)
	{
		if (splash && Other.gameObject != theEyes)
			Object.Instantiate(splash, Other.transform.position, Quaternion.identity);

		if (Other.gameObject == theEyes)
		{
			underwater = true;
			fade = 0;
			// Scene fog is saved only when no fade is running, so re-entering mid-fade keeps the
			// earlier saved values while the running loop switches direction.
			if (!fading)
			{			
				revertFog = RenderSettings.fog;
				revertDensity = RenderSettings.fogDensity;
				revertColor = RenderSettings.fogColor;
				StartCoroutine(FadeWater());
			}			
		}
	}
	
	public virtual void OnTriggerExit (Collider Other)
	{
		if (splash && Other.gameObject != theEyes)
            Object.Instantiate(splash, Other.transform.position, Quaternion.identity);

		if (Other.gameObject == theEyes)
		{
			underwater = false;
			fade = 0;
			if (!fading)
				StartCoroutine(FadeWater());
		}
	}
	
	public virtual IEnumerator FadeWater()
	{
		fading = true;
		if (underwater && !RenderSettings.fog)
		{
			RenderSettings.fogDensity = 0;
			RenderSettings.fog = true;
		}
		// This takes about 1/step waits of interval seconds; for example, step 0.1 and interval
		// 0.05 give roughly half a second.
		while (fade < 1)
		{
			if (underwater)
			{
				RenderSettings.fogDensity = Mathf.Lerp(revertDensity, theFogDensity, fade);
				RenderSettings.fogColor = Color.Lerp(revertColor, theFogColor, fade);
			}
			else
			{
				RenderSettings.fogDensity = Mathf.Lerp(theFogDensity, revertDensity, fade);

				if (revertFog)
					RenderSettings.fogColor = Color.Lerp(theFogColor, revertColor, fade);
				else 
                    RenderSettings.fogColor = Color.Lerp(theFogColor, new Color(theFogColor.r, theFogColor.g, theFogColor.b, 0), fade);
			}				
			fade += step;
			yield return new WaitForSeconds(interval);
		}
		// Only on exit are the saved settings restored exactly, including turning fog back off.
		if (!underwater)
		{
			RenderSettings.fog = revertFog;
			RenderSettings.fogColor = revertColor;
			RenderSettings.fogDensity = revertDensity;
		}
		fading = false;
	}
	public virtual void Main(){}
}
