/*
 * Debug helper that, once it first draws GUI, survives scene loads and registers its command
 * handlers: one slows time to 0.2 and remembers the previous scale, one restores it, and one
 * throws on purpose.
 */
namespace ValroNex
{
    using Opencoding.CommandHandlerSystem;
    using System;
    using UnityEngine;

    public class CheaterButton : BaseMonoBehaviour
    {
        GUIStyle style;
        Rect rect;

        /// <summary>
        /// Zero means nothing to restore; QASpeedUp only acts when it holds a saved scale.
        /// </summary>
        float previousTimeScale = 0;

        private void Init()
        {
            this.style = new GUIStyle(GUI.skin.label);
            this.style.normal.background = Texture2D.whiteTexture;

            var size = CameraUtils.GetGameSize();
            // A square of 10% of the smaller screen side in the bottom-right corner; at 1920x1080
            // it is 108 pixels wide at (1812, 972).
            var dimention = Mathf.Min(size.x * 0.1f, size.y * 0.1f);
            this.rect = new Rect(size.x - dimention, size.y - dimention, dimention, dimention);

            UnityEngine.Object.DontDestroyOnLoad(this.gameObject);

            CommandHandlers.RegisterCommandHandlers(this);
        }

        void OnGUI() 
        {
            // GUI.skin is only usable inside OnGUI, so setup waits for the first OnGUI call and
            // style doubles as the done flag.
            if (this.style == null)
            {
                this.Init();
            }
        }

        [CommandHandler(Description = "Set timeScale to 0.2", Name = "QASlowDown")]
        protected void QASlowDown()
        {
              // Repeated calls while already slowed do not overwrite the saved scale. If the scale
              // was 0 when slowing, the saved 0 makes QASpeedUp do nothing.
              if (Time.timeScale != 0.2f)
              {
                    this.previousTimeScale = Time.timeScale;
                    Time.timeScale = 0.2f;
              }
        }


        [CommandHandler(Description = "Set timeScale to 1", Name = "QASpeedUp")]
        protected void QASpeedUp()
        {
              if (this.previousTimeScale != 0)
              {
                    Time.timeScale = this.previousTimeScale;
                    this.previousTimeScale = 0;
              }
        }

        [CommandHandler]
        protected void ThrowException()
        {
            throw new NotImplementedException("Special exception for debugging.");
        }
    }
}
