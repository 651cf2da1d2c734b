using UnityEngine;
using System;

[Serializable]
public class QualityManager : MonoBehaviour {
	private static float frameTimes = 0.0f;
	private static int frameTimeCount = 0;
	private static eState state = eState.OVERRIDE; // turn procedural quality adjustment off to start with

	private static QualityLevel originalLevel;

	public static void Init() {
		originalLevel = QualitySettings.currentLevel;
		QualitySettings.currentLevel = QualityLevel.Good;
	}

	public static void Terminate() {
		QualitySettings.currentLevel = originalLevel;
	}

	private static void TweakFramerate(float time, float minFPS, float maxFPS) {
		if(frameTimes > time) {
			float fps = frameTimeCount / frameTimes;
			if(fps < minFPS) {
				DecreaseLevel();
			}
			else if(fps > maxFPS) {
				IncreaseLevel();
			}

			frameTimes = 0.0f;
			frameTimeCount = 0;
		}
	}

	public static void UpdateFramerateInfo() {
		float sinceLevelLoad = Time.timeSinceLevelLoad;
		if(sinceLevelLoad > 1.0f) {
			frameTimes += Time.deltaTime;
			frameTimeCount += 1;

			int refresh = Screen.currentResolution.refreshRate;
			if(state == eState.QUICKGUESS) {
				// first quick estimate: reduce to standard until we are at least as fast as actual level framerate
				TweakFramerate(1.0f, 25, 0.90f*refresh);

				// timeout this pass after 4 seconds
				if(sinceLevelLoad > 4.0f) {
					state = eState.SAFEGUESS;
				}
			}
			else if(state == eState.SAFEGUESS) {
				// make interactive by increasing again if FPS fits (but allow decrease for max refresh when too low)
				TweakFramerate(3.0f, 0.55f*refresh, Mathf.Infinity);
			}
		}

		// zero tolerance ;)
		if(Input.GetKeyDown("f7")) {
			if(Input.GetKey("left ctrl") || Input.GetKey("right ctrl")) {
				// deactivate spontaneous quality adjust
				state = eState.OVERRIDE;

				DecreaseLevel();
			}
		}
		if(Input.GetKeyDown("f8")) {
			if(Input.GetKey("left ctrl") || Input.GetKey("right ctrl")) {
				// deactivate spontaneous quality adjust
				state = eState.OVERRIDE;

				IncreaseLevel();
			}
		}
	}

	private static void IncreaseLevel() {
		QualitySettings.IncreaseLevel();
	}

    private static void DecreaseLevel() {
        QualitySettings.DecreaseLevel();
    }
}
