/*
 * Registers the builders for the Bootstrap, MainMenu and Game scenes with SceneManager. Inside an
 * assets scope, it also creates the Fader object with a FaderMat material on the UI/Fader shader
 * and adds it to Resources under "Fader". Bootstrap builds a bootstrapper whose timeToNextScene is
 * 1. MainMenu builds a canvas with a title and a Play button that loads "Game" and gets a click
 * clip and the canvas's audio source.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The scenes of the build settings and the Resources folder, as the game's project holds them.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.AddScene("Bootstrap", Bootstrap);
            SceneManager.AddScene("MainMenu", MainMenu);
            SceneManager.AddScene("Game", GameScene.Build);
            using (SceneManager.AssetsScope())
            {
                var fader = Go("Fader").Add<Fader>();
                fader.Set("mat", new Material(Shader.Find("UI/Fader")) { name = "FaderMat" });
                Resources.Add("Fader", fader.gameObject);
            }
        }

        private static void Bootstrap()
        {
            var go = Go("Bootstrapper");
            go.Add<BootstrapperScene>().Set("timeToNextScene", 1f);
            go.Add<TimeScaleBootstrapper>();
        }

        private static void MainMenu()
        {
            var canvas = Go("Canvas", ui: true);
            var audio = canvas.Add<AudioSource>();
            audio.playOnAwake = false;
            Text("Title", canvas.transform, "MEME POST");
            var play = Go("Play", canvas.transform, ui: true);
            var button = play.Add<Button>();
            var loader = play.Add<LoadSceneButton>();
            // The listener calls LoadScene on the LoadSceneButton added to the same Play object,
            // which the lambda captures.
            button.onClick.AddListener(() => loader.LoadScene("Game"));
            play.Add<UIButtonSound>().Set("clickClip", Clip("click")).Set("uiAudioSource", audio);
            Text("PlayLabel", play.transform, "Play");
            canvas.Add<TimeScaleBootstrapper>();
        }
    }
}
