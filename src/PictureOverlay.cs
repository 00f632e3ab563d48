// Own class the first commit uses and lacks (SurfaceBackground, CameraScale, FOVChange,
// SnapshotPro1). The camera image effect draws nothing here (no renderer): it holds its values
// and is switched on and off.
using UnityEngine;

/// <summary>
/// Camera effect that lays the reflection picture (rTexture, from "FSCamera") and the shadow
/// picture (sTexture, from "YYCamera") over the camera image with the strengths intensityR and
/// intensityS; OverlayNum is 1 for a one-picture scene and 3 for a three-picture scene.
/// </summary>
public class PictureOverlay : MonoBehaviour
{
	public Texture rTexture;
	public Texture sTexture;
	public float intensityR = 1f;
	public float intensityS = 1f;
	public int OverlayNum = 1;

	public void EffectEnable(bool value)
	{
		enabled = value;
	}
}
