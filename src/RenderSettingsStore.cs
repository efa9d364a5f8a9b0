/*
 * While enabled, turns fog on and applies this component's fog and ambient colours, then restores
 * the saved colours on disable.
 */
using UnityEngine;

public class RenderSettingsStore : MonoBehaviour {
	public Color fogColor;
	public Color ambientLightColor;

	private Color savedFogColor;
	private Color savedAmbientColor;

	void OnEnable() {
		savedFogColor = RenderSettings.fogColor;
		savedAmbientColor = RenderSettings.ambientLight;
		RenderSettings.fog = true;
		RenderSettings.fogColor = fogColor;
		RenderSettings.ambientLight = ambientLightColor;
	}

	void OnDisable () {
		// Fog is switched off rather than restored, since its earlier state isn't saved.
		RenderSettings.fog = false;
		RenderSettings.fogColor = savedFogColor;
		RenderSettings.ambientLight = savedAmbientColor;
	}
}
