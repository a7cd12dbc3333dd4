/*
 * Picks a color setting by the current level number, writes its gradient colors into a shared
 * background material and blends them into fog colors for the camera. Settings are reapplied on
 * Start and after every level load, and OnColorChange is raised only when the chosen ID differs
 * from the last one.
 */
using UnityEngine;

public class FallingBallColorManager : MonoBehaviour {

	private static FallingBallColorManager instance;

	public static FallingBallColorManager Instance {
		get{
			if(instance == null) {
				instance = FindObjectOfType(typeof(FallingBallColorManager)) as FallingBallColorManager;		
				if(instance == null) {
				    Debug.LogError("[GalmeLor] FallingBallColorManager not found!");
				}
			}
			return instance;
		}
	}

	public Material bgGradientMaterial;

	public System.Action OnColorChange;

	public ColorSettings[] colors;
	
	public ColorSettings CurrentColorSettings {
		get {
			// The modulo cycles settings across levels, e.g. with 4 entries level 6 uses entry 2.
			return colors[currentColorSettingsID % colors.Length];
		}
	}

	int currentColorSettingsID = -1;
	int lastColorSettingsID = -1;

	void Start() {		
		currentColorSettingsID = LevelManager.currentLevelID;
		UpdateColors();
		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
	}

	void OnDestroy() {
		if(LevelManager.Instance != null)
			LevelManager.Instance.OnLevelLoadIsDone -= HandleLevelLoadIsDone;
	}

	void HandleLevelLoadIsDone() {
		currentColorSettingsID = LevelManager.currentLevelID;
		UpdateColors();
	}

	void UpdateColors() {
		if(lastColorSettingsID != currentColorSettingsID && OnColorChange != null)
			OnColorChange();
		
		lastColorSettingsID = currentColorSettingsID;

		bgGradientMaterial.SetColor("_ColorTop", CurrentColorSettings.gradientUp);
		bgGradientMaterial.SetColor("_ColorBot", CurrentColorSettings.gradientDown);
	}

	public Color FogColorMainMenu()
	{
		// Fog colors sit between bottom and top, 58% toward the top for the menu and 87% for
		// gameplay.
		return Color.Lerp(CurrentColorSettings.gradientDown, CurrentColorSettings.gradientUp, 0.58f);
	}

	public Color FogColorGameplay()
	{
		return Color.Lerp(CurrentColorSettings.gradientDown, CurrentColorSettings.gradientUp, 0.87f);
	}

	[System.Serializable]
	public class ColorSettings {
		public Color gradientUp;
		public Color gradientDown;
	}
}
