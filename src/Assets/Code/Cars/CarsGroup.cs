/*
 * Editor-created ScriptableObject asset that holds a list of CarSprites entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Cars {
  [CreateAssetMenu(menuName = "Cars Group"), AdvancedInspector.AdvancedInspector(true)]
  public class CarsGroup : ScriptableObject {
    public List<CarSprites> carList;
  }
}
