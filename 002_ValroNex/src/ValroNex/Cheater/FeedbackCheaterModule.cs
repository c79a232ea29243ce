/*
 * Lets a tester type a message in the cheat panel and post it, with a screenshot of the main
 * camera, as a Trello card configured in FeedbackConfig. While the panel is selected the time
 * scale is 0; deselecting resumes play and clears the text. Each submission splits the message
 * into a title and a body, builds a multipart form and sends it in a coroutine hosted by the
 * injected Core.
 */
using Discord;
using ValroNex.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityDI;
using UnityEngine;
using UnityEngine.Networking;

namespace ValroNex.Cheater
{
    public class FeedbackCheaterModule : CheaterModule
    {
        /// <summary>
        /// Styles are created lazily on the first DrawCustomModule call because they copy
        /// GUI.skin.label.
        /// </summary>
        private bool stylesInitialized = false;
        private GUIStyle guiStyle;
        private GUIStyle buttonStyle;
        private string message;

#pragma warning disable 0649
        [Dependency]
        private FeedbackConfig config;

        [Dependency]
        private Core core;
#pragma warning restore 0649

        public override string Name
        {
            get
            {
                return "Feedback";
            }
        }

        public override int Priority
        {
            get
            {
                return -10;
            }
        }

        public override CheaterModuleType Type
        {
            get
            {
                // Custom type: the module draws its own UI through DrawCustomModule and sets no
                // Cheats array.
                return CheaterModuleType.Custom;
            }
        }
        
        public override void Activate()
        {
            // Injection happens here instead of in a constructor, so config and core are available
            // only after Activate has run.
            BuildUp();
        }

        private void BuildUp()
        {
            Core.BuildUp(this);
        }

        public override void DrawCustomModule(Rect origin)
        {
            if (stylesInitialized is false)
            {
                InitStyles();
            }

            DrawText(origin);
            DrawNoteButton(origin);
        }

        private Vector2 scroll;

        private void DrawText(Rect origin)
        {
            Rect rect = origin;
            // The text area is twice as wide and tall as the given rect and extends to its left,
            // so an origin of (100, 10, 50, 20) becomes (50, 10, 100, 40).
            rect.x -= rect.width;
            rect.width *= 2f;
            rect.height *= 2f;

            if(Event.current.type == EventType.KeyDown)
            {
                // On any key press the scroll offset is set to the largest value, so the view
                // jumps to the end of the text while typing.
                float value = float.MaxValue;
                scroll = new Vector2(value, value);
            }

            GUILayout.BeginArea(rect);
            scroll = GUILayout.BeginScrollView(scroll);
            message = GUILayout.TextArea(message, guiStyle, GUILayout.MaxHeight(rect.height));
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }

        private void DrawNoteButton(Rect origin)
        {
            Rect rect = origin;
            rect.x -= rect.width;
            // y + 2 × height places the button directly under the doubled-height text area, so the
            // same origin gives (50, 50, 100, 20).
            rect.y += rect.height * 2f;
            rect.width *= 2f;

            DrawButton(rect, "Note", () => TryToSendNote());
        }

        private void DrawBugButton(Rect origin)
        {
            Rect rect = origin;
            rect.y += rect.height * 2f;

            DrawButton(rect, "Bug", () => TryToSendBug());
        }

        private void InitStyles()
        {
            stylesInitialized = true;

            guiStyle = new GUIStyle(GUI.skin.label);
            {
                guiStyle.margin = new RectOffset(5, 5, 5, 5);
                guiStyle.alignment = TextAnchor.MiddleCenter;
                guiStyle.fontSize = 20;
                guiStyle.wordWrap = true;

                var color = Color.black;
                guiStyle.normal.textColor = color;
                guiStyle.hover.textColor = color;
                guiStyle.active.textColor = color;

                // A 2×2 solid texture gives a flat light-grey background, and sharing it across
                // all three states keeps the look unchanged on hover and press.
                var texture = Tools.GenerateTexture(new Color(0.8f, 0.8f, 0.8f, 1f), 2, 2);
                guiStyle.normal.background = texture;
                guiStyle.hover.background = texture;
                guiStyle.active.background = texture;
            }

            // Buttons copy the text style but use white when idle and grey while pressed, so a
            // click is visible.
            buttonStyle = new GUIStyle(guiStyle);
            {
                buttonStyle.normal.background = Tools.GenerateTexture(Color.white, 2, 2);
                buttonStyle.active.background = Tools.GenerateTexture(Color.gray, 2, 2);
            }
        }

        private void DrawButton(Rect rect, string text, Action callback)
        {
            // GUI.Button returns true only on the frame of the click, so the callback runs once
            // per click.
            if (GUI.Button(rect, text, buttonStyle) is false)
            {
                return;
            }

            callback.TryInvoke();
        }

        private void TryToSendNote()
        {
            CreateTrelloCard(message);
        }

        private void TryToSendBug()
        {
            ReportIssue(message);
        }

        public override void OnSelect()
        {
            Pause();
        }

        public override void OnDeselect()
        {
            // Resuming always sets the time scale to 1, not to the value it had before OnSelect.
            Pause(false);
            message = string.Empty;
        }

        private Texture2D MakeScreenshot()
        {
            // Renders the main camera off-screen at the game size into a temporary render texture
            // with a 24-bit depth buffer and copies the pixels into a new texture, which the
            // caller owns and must destroy.
            Vector2 size =  CameraUtils.GetGameSize();
            int width = (int)size.x;
            int height = (int)size.y;

            var renderTexture = RenderTexture.GetTemporary(width, height, 24);
            Camera camera = Camera.main;

            camera.targetTexture = renderTexture;
            GUI.enabled = false;

            camera.Render();

            GUI.enabled = true;
            camera.targetTexture = null;

            var screenshot = new Texture2D(width, height, TextureFormat.RGB24, false, true)
            {
                name = GetScreenshotName()
            };

            // ReadPixels copies from the active render texture, so the camera's target must be
            // made active before the read and reset afterwards.
            RenderTexture.active = renderTexture;
            screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            RenderTexture.active = null;

            RenderTexture.ReleaseTemporary(renderTexture);

            return screenshot;
        }

        private string GetScreenshotName()
        {
            return $"Screenshot_{DateTime.Now.ToString("dd-MM-yy_HH-mm-ss")}.png";
        }

        private void Pause(bool newPause = true)
        {
            UnityEngine.Time.timeScale = newPause ? 0 : 1;
        }

        /// <returns>
        /// result[0] -> name
        /// result[1] -> desc
        /// </returns>
        private string[] SplitMessage(string input)
        {
            // The lookbehind splits right after each '.', '!' or '?' and keeps the mark, so "Menu
            // froze. Tapped twice" gives the title "Menu froze." and the body " Tapped twice".
            // Text without these marks yields one piece, which is used for both.
            var result = Regex.Split(input, "(?<=[.!?])");

            switch (result.Length)
            {
                case 0:
                case 1:
                    result = new string[] { input, input };
                    break;

                default:
                    var space = new List<string>(result);
                    space.RemoveAt(0);
                    result = new string[] { result[0], string.Join(string.Empty, space.ToArray()) };
                    break;
            }

            // A message whose only mark is at the end, such as "Broken!", splits into "Broken!"
            // and an empty string, so the body falls back to the whole input.
            if (string.IsNullOrEmpty(result[1]))
            {
                result[1] = input;
            }
            
            return result;
        }


        private void CreateTrelloCard(string message)
        {
            Texture2D screenshot = MakeScreenshot();


            string uri = string.Format(config.Trello_CardRequest, config.Trello_URI);
            string[] msgSplit = SplitMessage(message.ToString());

            WWWForm parameters = new WWWForm();
            parameters.AddField("key", config.Trello_AppKey);
            parameters.AddField("token", config.Trello_Token);
            parameters.AddField("name", msgSplit[0]);
            parameters.AddField("desc", msgSplit[1]);
            parameters.AddField("idList", config.Trello_ListID);
            // The PNG bytes are taken before the texture is destroyed, so freeing the screenshot
            // on the next line does not affect the form.
            parameters.AddBinaryData("fileSource", screenshot.EncodeToPNG(), screenshot.name, "image/png");
            UnityEngine.Object.Destroy(screenshot);

            UnityWebRequest request = CreatePostRequest(uri, parameters);

            SendRequest(request);
        }

        private void ReportIssue(string message)
        {
            Texture2D screenshot = MakeScreenshot();


            string uri = config.Mantis_URI;
            string[] msgSplit = SplitMessage(message.ToString());

            WWWForm parameters = new WWWForm();
            parameters.AddField("project", config.Mantis_ProjectName);
            parameters.AddField("summary", msgSplit[0]);
            parameters.AddField("description", msgSplit[1]);
            parameters.AddBinaryData("attachment_file", screenshot.EncodeToPNG(), screenshot.name, "image/png");
            UnityEngine.Object.Destroy(screenshot);
            parameters.headers.Add("Authorization", config.Mantis_Authorization);

            UnityWebRequest request = CreatePostRequest(uri, parameters);

            SendRequest(request);
        }

        private UnityWebRequest CreatePostRequest(string uri, WWWForm parameters)
        {
            return UnityWebRequest.Post(uri, parameters);
        }
     
        private void SendRequest(UnityWebRequest request)
        {
            // The coroutine runs on core, so the request keeps going over later frames after this
            // method returns.
            core.StartCoroutine(SendRequest_Routine(request));
        }

        private IEnumerator SendRequest_Routine(UnityWebRequest request)
        {
            yield return request.Send();

            // Network and HTTP failures are logged, and the request is disposed on every path; a
            // success logs the response code and body as a warning.
            if (request.isNetworkError)
            {
                Log.Error("NETWORK {0} ", request.error);
                request.Dispose();
                yield break;
            }

            if (request.isHttpError)
            {
                Log.Error("HTTP {0}", request.error);
                request.Dispose();
                yield break;
            }

            string result = request.downloadHandler.text;
            Log.Warning("CREATE {0} {1}", request.responseCode, result);
            request.Dispose();
        }
    }
}
