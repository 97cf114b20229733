/*
 * Builds modal dialogs from one pool of dialog bindings, which are instantiated from a prefab when
 * needed. Questions get a yes and a no button, and one overload wraps them in a Future<bool>.
 * Short info dialogs get a single button and a chosen height or size.
 */
using com.beltelor.TLPLib.Concurrent;
using UnityEngine;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Extensions;
using Assets.Code.Screens.Dialog;
using Assets.Code.Utils;

namespace Assets.Code.Screens.Factories
{
    public class DialogFactory
    {
        public readonly GameObjectPool<DialogBinding> pool;

        public DialogFactory(RectTransform defaultParent, DialogBinding dialogPrefab)
        {
            // One hook puts a binding under defaultParent while keeping its local layout. The
            // other hook deactivates it.
            pool = new GameObjectPool<DialogBinding>("Dialog pool",
                () => Object.Instantiate(dialogPrefab),
                binding => binding.gameObject.transform.SetParent(defaultParent, false),
                binding => binding.gameObject.SetActive(false), true);
        }
        
        public ModalDialog createQuestion(string text, ModalDialog.ButtonData yesData, ModalDialog.ButtonData noData) =>
            ModalDialog.run(text, F.these(yesData, noData), pool, ModalDialog.BA_NoOp.instance);
        /// <summary>
        /// The yes button completes the future with true and the no button with false. The default
        /// labels are Yes and No.
        /// </summary>
        public Future<bool> createQuestion(string text, string yesText = "Yes", string noText = "No") =>
            Future<bool>.async(p =>
                createQuestion(text,
                    new ModalDialog.ButtonData(yesText, ModalDialog.ButtonColor.GREEN, new ModalDialog.BA_Code(() => p.tryComplete(true))),
                    new ModalDialog.ButtonData(noText, ModalDialog.ButtonColor.ORANGE, new ModalDialog.BA_Code(() => p.tryComplete(false)))
                ));

        public ModalDialog createShortInfo(string text, string buttonText = "Close",
            ModalDialog.ButtonColor color = ModalDialog.ButtonColor.ORANGE, float height = 200f,
            ModalDialog.ButtonAction action = null)
        {
            // A null action is replaced by a no-op, so the button runs no code of its own.
            action = action ?? ModalDialog.BA_NoOp.instance;
            // Only the height is set here. The width comes from FloatingWindow.DEFAULT_SIZE, so a
            // height of 200 keeps the default width.
            return ModalDialog.run(text, new ModalDialog.ButtonData(buttonText, color, action).thiz().t(), pool,
                ModalDialog.BA_NoOp.instance, false, FloatingWindow.DEFAULT_SIZE.withY(height));
        }
        /// <summary>
        /// Works like the overload above, but the caller gives the full window size instead of a
        /// height.
        /// </summary>
        public ModalDialog createShortInfo(string text, string buttonText, Vector2 size, ModalDialog.ButtonColor color = ModalDialog.ButtonColor.ORANGE, ModalDialog.ButtonAction action = null)
        {
            action = action ?? ModalDialog.BA_NoOp.instance;
            return ModalDialog.run(text, new ModalDialog.ButtonData(buttonText, color, action).thiz().t(), pool,
                ModalDialog.BA_NoOp.instance, false, size);
        }
    }
}
