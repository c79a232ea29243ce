using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex
{
    public class CameraUtils
    {
        public static Vector2 GetGameSize()
        {
            return new Vector2(Screen.width, Screen.height);
        }

        private static Vector2 GetEditorGameViewSize()
        {
            //  Type of GameView
            var gameViewType = System.Type.GetType("UnityEditor.GameView,UnityEditor");
            // Get method for type 'GameView'
            var gameViewSizeMethodInfo = gameViewType.GetMethod("GetSizeOfMainGameView",
                BindingFlags.NonPublic | BindingFlags.Static);

            var resolution = (Vector2) gameViewSizeMethodInfo.Invoke(null, null);
            return resolution;
        }

        public static float PXToDP(float pixels){
            return Screen.dpi > 0f ? pixels / (Screen.dpi / 160f) : pixels;
        }
        /// <summary>
        /// Получение пиксельных координат точки на экране
        /// относительно канваса.
        /// </summary>
        /// <param name="position">Координаты точки на экране</param>
        /// <param name="canvas">Канвас с которым идет работа</param>
        /// <returns>Пиксельные координаты точки</returns>
        public static Vector2 GetCanvasPoint(Vector2 position, Canvas canvas = null)
        {
            if (canvas == null)
            {
                canvas = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<Canvas>();
            }

            var scaler = canvas.gameObject.GetComponent<CanvasScaler>();

            Vector2 result;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.GetComponent<RectTransform>(),
                position, Camera.main, out result);

            return result * scaler.scaleFactor;
        }

        /// <summary>
        /// Получение пиксельных координат точки на экране
        /// относительно родительского канваса.
        /// </summary>
        /// <param name="invoker">Объект, который просит своего родителя перевести координаты</param>
        /// <param name="position">Координаты точки на экране</param>
        /// <returns></returns>
        public static Vector2 GetCanvasPoint(RectTransform invoker, Vector2 position)
        {
            var scaler = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<CanvasScaler>();

            Vector2 result;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                invoker.parent as RectTransform, position, Camera.main, out result);

            return result * scaler.scaleFactor;
        }

        public static Vector2 BoundsToScreenSize(Bounds bounds)
        {
            var corner0 = GetCanvasPoint(Camera.main.WorldToScreenPoint(
                new Vector3(bounds.min.x, bounds.max.y, bounds.max.z)));
            var corner1 = GetCanvasPoint(Camera.main.WorldToScreenPoint(
                new Vector3(bounds.max.x, bounds.min.y, bounds.max.z)));

            return new Vector2(Mathf.Abs((corner1.x - corner0.x)), Mathf.Abs(corner0.y - corner1.y));
        }
    }
}
