using UnityEngine;

/// <summary>
/// The fields of WaterFX; the behaviour is in WaterFX.cs.
/// </summary>
public partial class WaterFX : MonoBehaviour
{
	public float theFogDensity;
	public bool useCameraBackgroundColor;
	public Color theFogColor;
	public float murkeyness;
	public float flowSpeed;
	public Vector2 flowStep;
	public GameObject splash;
	public GameObject theEyes;
	public float step;
	public float interval;

	private bool flow;
	private bool underwater;
	private float fade;
	private bool fading;
	private bool revertFog;
	private float revertDensity;
	private Color revertColor;
}
