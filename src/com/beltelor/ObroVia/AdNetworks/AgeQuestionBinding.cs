/*
 * Holds inspector-assigned references for an age question dialog: the question and disclaimer
 * texts, a submit button, a dropdown with its item template, a tween animation, and boy and girl
 * toggles.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.ObroVia.AdNetworks {
    public class AgeQuestionBinding : MonoBehaviour {
        public Text questionText;
        public Button submit;

        public DOTweenAnimation animation;
        public RectTransform dropDown, selectionTransform;
        public Text selectionText;
        public RectTransform template, content;
        public Button itemTemplate;
        public Text itemTemplateText;
        public Text disclaimerText;

        public GameObject radioButtons;
        public Toggle boyToggle, girlToggle;
    }
}
