/*
 * Receives pointer events on a building or terrain collider. Pointer down and up are always
 * forwarded to TerrainInputHandler. A click is ignored while the camera is locking. Otherwise a
 * short, still press on a building raises Clicked, and a terrain click is projected with
 * ScreenToPlane and passed to the terrain handler.
 */
using System;
using Discord;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Terrain;
using UnityDI;
using UnityEngine;
using Time = UnityEngine.Time;
using UnityEngine.EventSystems;

namespace ValroNex.Farm.MapObjects.Buildings
{
    public class BuildingInputReader : BaseMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [SerializeField] private Type type;

        [Dependency] private Reference<TerrainInputHandler> terrainInput;
        [Dependency] private Reference<CameraController> cameraController;

        public event Action<PointerEventData> Clicked = d => { };

        private float pointerDownTime = 0f;
        private Vector3 pointerDownPosition = Vector3.zero;

        private void Awake()
        {
            // Injects terrainInput and cameraController before any pointer event can use them.
            BuildUp();
        }
        
        public void SetDefaultType()
        {
            type = Type.Building;
        }
        
        public void OnPointerDown(PointerEventData eventData)
        {
            pointerDownTime = Time.time;
            // The press time and world hit point are kept so OnPointerClick can tell a tap from a
            // drag.
            pointerDownPosition = eventData.pointerCurrentRaycast.worldPosition;
            terrainInput.Value.OnPointerDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            terrainInput.Value.OnPointerUp(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (cameraController.Value.IsLocking)
            {
                return;
            }
            
            switch (type)
            {
                case Type.Building:
                    var result = eventData.pointerCurrentRaycast;
                    float frameMove = Vector3.Distance(result.worldPosition, pointerDownPosition);
                    // Example: pressed at 10.0 s and clicked at 10.3 s with the hit point 0.2
                    // units away fires Clicked. Clicking at 10.6 s, or 0.8 units away, does not.
                    if (Time.time - pointerDownTime < 0.5f && frameMove < 0.5f)
                    {
                        Clicked(eventData);
                    }

                    break;
                case Type.Terrain:
                    Vector3 point = cameraController.Value.ScreenToPlane(eventData.pointerCurrentRaycast.screenPosition);
                    terrainInput.Value.OnPointerClick(eventData, point);
                    break;
            }
        }

        /// <summary>
        /// Unity serializes enums as integers, so changing these values changes the type stored on
        /// existing objects.
        /// </summary>
        public enum Type
        {
            Building = 0,
            Terrain = 10
        }
    }
}
