/*
 * Game-type data that adds a pony customize screen prefab to the base data.
 */
using Assets.Code.Screens;

namespace Assets.Code.GameType {
    public class DataForGameTypePony : DataForGameType {
        public PonyCustomizeScreen ponyScreenPrefab;
    }
}
