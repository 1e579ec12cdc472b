using UnityEngine;

namespace LostPolygon.AndroidBluetoothMultiplayer.Examples.LegacyNetworking {
    public class BluetoothDemoMenu : MonoBehaviour {
        /// <summary>
        /// Unity callback; forwards to a virtual handler so subclasses can extend scene setup.
        /// </summary>
        protected void OnLevelWasLoaded(int level) {
            SceneLoadedHandler(level);
        }

        protected virtual void SceneLoadedHandler(int buildIndex) {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            CameraFade.StartAlphaFade(Color.black, true, 0.25f, 0);
        } 

        private void Update() {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                QuitApplication();
            }
        }

        private void QuitApplication() {
            // Application.Quit runs as the fade callback, after the screen has faded.
            CameraFade.StartAlphaFade(Color.black, false, 0.25f, 0, Application.Quit);
        }

        public void LoadLevel(string levelName) {
            CameraFade.StartAlphaFade(
                Color.black,
                false,
                0.25f,
                0,
                delegate { 
                    // Loads only after the fade finishes.
                    BluetoothExamplesTools.LoadLevel(levelName);
                }
            );
        }
    }
}
