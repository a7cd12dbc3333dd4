/*
 * Connects Unity's scene management to UnityDependency on the first Awake only: it installs the
 * Android API binding, forwards scene change, load and unload events as SceneCompat wrappers, and
 * assigns delegates for scene count, scene lookup and JSON serialization. A static flag stops
 * later instances from doing this again.
 */
using TapjoyUnity.Internal.UnityCompat;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TapjoyUnity.Internal
{
    /// <summary>
    /// Tapjoy Unity initializer.
    /// </summary>
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Static, so every instance shares it; once set, further instances or scene reloads add no
        /// duplicate event handlers.
        /// </summary>
        private static bool initialized = false;
        #endregion

        #region MonoBehaviour methods

        private void Awake()
        {
            if (!initialized)
            {
                initialized = true;

                ApiBindingAndroid.Install();

                SceneManager.activeSceneChanged += (oldScene, newScene) =>
                {
                    UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
                };
                SceneManager.sceneLoaded += (scene, mode) =>
                {
                    // The LoadSceneMode value is passed as its integer.
                    UnityDependency.OnSceneLoaded(Wrap(scene), (int)mode);
                };
                SceneManager.sceneUnloaded += (scene) =>
                {
                    UnityDependency.OnSceneUnloaded(Wrap(scene));
                };
                UnityDependency.sceneCount = () => SceneManager.sceneCount;
                UnityDependency.GetActiveScene = () => Wrap(SceneManager.GetActiveScene());
                UnityDependency.GetSceneAt = (index) => Wrap(SceneManager.GetSceneAt(index));
                UnityDependency.ToJson = JsonUtility.ToJson;
            }
        }
        #endregion

        #region Utils

        /// <summary>
        /// Builds a SceneCompat from the scene together with its validity, build index, name and
        /// path.
        /// </summary>
        private static SceneCompat Wrap(Scene scene)
        {
            return new SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
        }
        #endregion
    }
}
