/*
 * Gates an action behind a multiplication question with six answer buttons. firstInit supplies the
 * screen controller and dialog factory, and init(onSuccess) then stores the callback and deals a
 * new question. This needs the buttons that init() created. Any answer closes the screen and is
 * reported to analytics. A correct answer runs onSuccess; a wrong one opens a short dialog.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Init;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens
{
    public class ParentalGateScreen : Screen
    {
        [SerializeField] GameObject grid = null;
        [SerializeField] ParentalButton button = null;
        [SerializeField] Text questionText = null;

        List<ParentalButton> buttons = new List<ParentalButton>();

        Action onSuccess;
        int answer;

        ScreenController sc;
        DialogFactory dialogFactory;
            
        protected override void init()
        {
            // Six clones of the template button form the answer grid; the template itself is then
            // hidden.
            for (int i = 0; i < 6; i++)
            {
                var answerButton = Instantiate(button);
                answerButton.transform.SetParent(grid.transform, false);
                answerButton.gameObject.SetActive(true);

                answerButton.onClick.subscribe(clicked);
                buttons.Add(answerButton);
            }
            button.gameObject.SetActive(false);
        }

        void clicked(int number)
        {
            // Clicks are ignored unless this screen is the controller's active one.
            if (sc.active.value != this) return;

            var success = number == answer;
            AnalyticsReporter.report(new AE_ParentalGate(success), false);
            // The screen is popped before the callback runs, so onSuccess starts after the gate is
            // already closed.
            sc.back();
            if (success) onSuccess();
            else dialogFactory.createShortInfo("Wrong answer", "Close", ModalDialog.ButtonColor.ORANGE, 200f, null);
        }

        public void firstInit(ScreenController sc, DialogFactory dialogFactory)
        {
            this.sc = sc;
            this.dialogFactory = dialogFactory;
        }

        public ParentalGateScreen init(Action onSuccess)
        {
            this.onSuccess = onSuccess;
            randomQuestion();
            return this;
        }
        
        void randomQuestion()
        {
            // The integer Range excludes 10, so a is 5 to 9 and the answer is 25 to 45; for
            // example, a = 7 gives "7 x 5 = ?" and the answer 35.
            var a = UnityEngine.Random.Range(5, 10);
            var b = 5; //multiplying only with 5
            answer = a * b;
            questionText.text = a + " x " + b + " = ?";

            // One random slot gets the real answer, and each other button gets a decoy from 10 to
            // 99.
            var ansPlace = UnityEngine.Random.Range(0, buttons.Count);
            for (int i = 0; i < buttons.Count; i++)
            {
                var random = UnityEngine.Random.Range(10, 100);

                if (i == ansPlace)
                    random = answer;

                buttons[i].init(random);
            }
        }
    }
}
