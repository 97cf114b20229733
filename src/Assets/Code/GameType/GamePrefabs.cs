/*
 * Holds the shared button and dialog prefabs and the menu camera position, which defaults to 20
 * units back on z.
 */
using Assets.Code.Screens;
using UnityEngine;

namespace Assets.Code.GameType {
    public class GamePrefabs : MonoBehaviour {
        public RectTransform backButton, settingsButton, leaderBoardButton, shoppingcartButton;
        public DialogBinding dialogPrefab;
        public Vector3 menuCameraPosition = new Vector3(0, 0, -20);
    }
}
