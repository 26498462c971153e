/*
 * Sets up the end-of-match overlay. Start puts translated text on the continue button, and
 * OverlayOutroDone makes that button return to the main menu through the SeController found on
 * PitchHolder.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace cyberio
{
    public class MatchOverlay : MonoBehaviour
    {
        public GameObject overview2Dbtn;
        public GameObject tacticsBtn;
        public GameObject playerStatsBtn;

        public GameObject overviewUI;
        public GameObject matchOverlay;
        public GameObject sideBarMatch;

        public GameObject pitchBtn;

        bool overviewOn = false;
        // Use this for initialization
        void Start()
        {
            GameObject.Find("OverlayCanvasMatch/MatchOverlay/EndContinueButton/Text").GetComponent<Text>().text = Translation.GetText("continue");
        }

        void Update()
        {
        }

        void DrawOverlay()
        {
            // Each call flips overviewOn and adds another click listener.
            overviewOn = !overviewOn;

            overview2Dbtn.GetComponent<Button>().onClick.AddListener(delegate
            {
                // The delegate reads overviewOn when the button is clicked, not when the listener
                // is added.
                overviewUI.SetActive(overviewOn);
            });
        }

        public void OverlayOutroDone()
        {
            // Until this runs, the continue button has no listener from this class.
            GameObject.Find("OverlayCanvasMatch/MatchOverlay/EndContinueButton").GetComponent<Button>().onClick.AddListener(delegate
            {
                GameObject.Find("PitchHolder").GetComponent<SeController>().LoadBackToMainMenu();
            });
        }
    }
}
