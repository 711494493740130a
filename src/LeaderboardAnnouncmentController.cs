/*
 * Announces a leaderboard position when the player climbs into the top ten, showing a number
 * sprite and, for the top cups.Count positions, a cup.
 */
using AnnouncmentType = EatMe.UI.Announcements.AnnouncementType;
using EatMe.Scripts.Util;
using Calleza.Enums;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardAnnouncmentController : AnnouncmentController
{
  #region public Property
  public Image positionText;
  public Image positionText2;
  public Image cup;
  public List<Sprite> numbers;
  public List<Sprite> cups;
  #endregion

  #region Implementation
  public override AnnouncmentType announcementType { get { return AnnouncmentType.LEADERBOARD; } }

  protected override void Awake()
  {
    base.Awake();
    SetActive(false);
  }

  public override void SetAnnouncmentValue(System.Object value)
  {
    SetPositionImage((int)value);
    SetCupImage((int)value);
  }

  private void SetPositionImage(int position)
  {
    // Positions under 10 use numbers[position], and 10 shows numbers[1] and also enables
    // positionText2.
    positionText.sprite = numbers[position < 10 ? position : 1];
    positionText2.enabled = position == 10;
  }

  private void SetCupImage(int position)
  {
    cup.sprite = GetCupImage(position);
    // With three cups, position 2 shows cups[1], while position 5 gets a null sprite and the image
    // is hidden.
    cup.enabled = position <= cups.Count;
  }

  private Sprite GetCupImage(int position)
  {
    if (position <= cups.Count)
    {
      return cups[position - 1];
    }

    return null;
  }

  public void LeaderboardUpdate(int prev, int curr)
  {
    // A smaller number is a better rank, so only climbs that end at 10 or better are announced.
    if (curr < prev && curr <= 10)
    {
      CreateAnnouncment(curr);
    }
  }
  #endregion
}
