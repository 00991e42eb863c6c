/*
 * Publishes the planet, star and battle-location sprites set in the Inspector through static
 * fields, so other code can reach them without a reference to this component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapObjectsController : MonoBehaviour {
  internal static List<Sprite> PlanetsSpriteList = null;
  internal static List<Sprite> StarsSpriteList;
  internal static Sprite BattleLocationSprite;
  [SerializeField] private List<Sprite> _planetsSpriteList;
  [SerializeField] private List<Sprite> _starsSpriteList;
  [SerializeField] private Sprite _battleLocationSprite;

  private void OnEnable() {
    if (_planetsSpriteList == null || _planetsSpriteList.Count == 0) {
      Debug.Log("_planetsSpriteList is not set.");
      enabled = false;
    }
    if (_starsSpriteList == null || _starsSpriteList.Count == 0) {
      Debug.Log("_starsSpriteList is not set.");
      enabled = false;
    }
    if (!_battleLocationSprite) {
      Debug.Log("_battleLocationSprite is not set.");
      enabled = false;
    }
  }

  /// <summary>
  /// When OnEnable disables the component because a list is empty or the sprite is unset, Unity
  /// skips Start, and the static fields keep their earlier values (null for PlanetsSpriteList at
  /// first).
  /// </summary>
  void Start () {

    PlanetsSpriteList = _planetsSpriteList;
    StarsSpriteList = _starsSpriteList;
    BattleLocationSprite = _battleLocationSprite;

  }



}
