/*
 * Debug panel whose Win, Lose and AddMoves actions forward to the scene's Match3GameController and
 * then hide the panel. The controller is found with FindObjectOfType on first use and cached in a
 * field. Show and Hide switch every direct child on or off and record the state in isShown.
 */
using Discord;
using ValroNex.Match3;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Match3.UI
{
    public class Match3DebugWindow : MonoBehaviour, IPointerClickHandler
    {
        
        private Match3GameController gameController;
        private bool isShown;

        public Match3DebugWindow()
        {
            
        }

        public void OnPointerClick(PointerEventData eventData)
        {
        }

        private void Show()
        {
            isShown = true;
            // Only direct children are toggled; the window's own GameObject stays active.
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(true);
            }
        }

        private void Hide()
        {
            isShown = false;
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }

        public void Win()
        {
            // Looked up only while the cached field is null, so later calls reuse the same
            // controller.
            if(gameController == null)
            {
                gameController = FindObjectOfType<Match3GameController>();
            }
            gameController.DebugWin();
            Hide();
        }

        public void Lose()
        {
            if(gameController == null)
            {
                gameController = FindObjectOfType<Match3GameController>();
            }
            gameController.DebugLose();
            Hide();
        }

        public void AddMoves()
        {
            if(gameController == null)
            {
                gameController = FindObjectOfType<Match3GameController>();
            }
            gameController.DebugAddMoves();
            Hide();
        }
    }
}
