/*
 * Spins a station's rotating block each frame and sets or hides the corporation logo on every
 * renderer in LogoList. OnEnable switches the component off if StationLogic or the block is
 * unassigned, or if LogoList is null or empty.
 */
using UnityEngine;
using System.Collections.Generic;
using SqlAdapter;

public class StationSpriteLogic : MonoBehaviour
{
    [SerializeField]
    private StationLogic StationLogic;

    [SerializeField]
    private GameObject _rotationBlockSprite;

    [SerializeField]
    internal List<SpriteRenderer> LogoList;

    void OnEnable()
    {
        if (!StationLogic)
        {
            Debug.Log("StationLogic is not set.");
            this.enabled = false;
        }

        if (!_rotationBlockSprite)
        {
            Debug.Log("_rotationBlockSprite is not set.");
            this.enabled = false;
        }

        if(LogoList == null || LogoList.Count == 0)
        {
            Debug.Log("LogoList is not set.");
            this.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_rotationBlockSprite != null)
        {
            // Scaling by deltaTime makes the speed degrees per second about Z; a velocity of 10
            // over a 0.02 s frame turns 0.2 degrees.
            _rotationBlockSprite.transform.Rotate(0, 0, MainController.StationRotationVelocity * Time.deltaTime);
        }
    }

    internal void SetLogoForStationBlock(Corporation stationBlockCoproration)
    {
        foreach (SpriteRenderer stationBlockLogo in LogoList)
        {
            // A null corporation hides every logo; otherwise each logo is shown and gets the same
            // sprite.
            stationBlockLogo.gameObject.SetActive(stationBlockCoproration != null);
            if (stationBlockCoproration != null)
            {

                // The fraction id indexes FractionSpriteList; an id at or past the list's count
                // falls back to sprite 0.
                stationBlockLogo.sprite = MainObjectScript.FractionSpriteList[FractionHelper.GetFractionIdByName(stationBlockCoproration.Name) < MainObjectScript.FractionSpriteList.Count ? FractionHelper.GetFractionIdByName(stationBlockCoproration.Name) : 0];
            }
        }
    }
}
