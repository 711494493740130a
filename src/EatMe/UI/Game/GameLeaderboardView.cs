/*
 * Shows the in-game leaderboard panel: a header, rows for the top players and a separate row for
 * the local player. Awake collects every record under this object, pulls out the one tagged as the
 * player's row and captures the default colors. RefreshLeaderboard fills the rows from a server
 * packet, skipping the player's own rank so it is not listed twice. It compares the new rank with
 * the previous one to announce changes, start a short scale pulse on the player's row and report
 * achievements. Update runs that pulse by easing the row's scale toward a target that the
 * coroutine sets.
 */
using System;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Achievement;
using EatMe.Analytics;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Util;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace EatMe.UI.Game
{
    public class GameLeaderboardView : MonoBehaviour
    {
        public GameObject Leaderboard;
        public Text MyPlayerPosition;
        public Button ButtonShowLeaderboard;
        public Button ButtonHideLeaderboard;
        public GameObject LeaderboardHeader;

        /// <summary>
        /// Top-player rows in hierarchy order, inactive ones included, without the player's own
        /// row.
        /// </summary>
        private List<ControllerLeaderboardRecord> records;
        private ControllerLeaderboardRecord myRecord;

        /// <summary>
        /// int.MaxValue means no rank has been seen yet, so the first rank announces nothing but
        /// still passes the achievement check.
        /// </summary>
        private int previousPosition = int.MaxValue;
        private bool lerp;
        /// <summary>
        /// Scale the player's row eases toward while lerp is true: 1.8 in the first half of the
        /// pulse and 1.0 in the second.
        /// </summary>
        private float targetScale = 1f;
        private const float lerpSpeed = 2f;
        private Vector3 updatedScale;
        private Image ImgShowLeaderboard;
        private VerticalLayoutGroup layoutGroup;

        /// <summary>
        /// RGB components given on a 0–255 scale and divided by 255 for the 0–1 range Color
        /// expects.
        /// </summary>
        private static readonly Color32 FirstPosition = new Color(248.0f / 255.0f, 189.0f / 255.0f, 108.0f / 255.0f);
        private static readonly Color32 SecondPosition = new Color(177f/255f, 187f/255f, 200f/255f);
        private static readonly Color32 ThirdPosition = new Color(174f/255f, 89f/255f, 58f/255f);

        /// <summary>
        /// Original colors captured in Awake and used again for ranks outside the top three.
        /// </summary>
        private Color32 MyRecordDefaultColor;
        private Color32 OpenLeaderbordDefaultColor;

        protected void Awake()
        {
            // Must run first, because ClearLeaderboard and the color capture below both use
            // records and myRecord.
            SetupLeaderboardPositions();

            ButtonShowLeaderboard.onClick.AddListener(ShowLeaderboard);
            ButtonHideLeaderboard.onClick.AddListener(HideLeaderboard);

            layoutGroup = GetComponentInChildren<VerticalLayoutGroup>();

            ImgShowLeaderboard = ButtonShowLeaderboard.GetComponent<Image>();

            ClearLeaderboard();

            OpenLeaderbordDefaultColor = ImgShowLeaderboard.color;
            MyRecordDefaultColor = myRecord.Background.color;
        }

        public void Enable()
        {
            ClearLeaderboard();
            ShowLeaderboard();
        }

        private void Update()
        {
            // Example: at scale 1.0, target 1.8 and a 0.016 s frame, Lerp covers 2 × 0.016 = 3.2%
            // of the gap, reaching about 1.026; the z scale is kept.
            var diff = Math.Abs(myRecord.transform.localScale.x - targetScale);


            if (lerp && diff > 0.01f)
            {
                float value = Mathf.Lerp(myRecord.transform.localScale.x, targetScale, lerpSpeed * Time.deltaTime);
                updatedScale = new Vector3(value, value, myRecord.transform.localScale.z);

                UpdateScale(updatedScale);
            }
            else
            {
                // Whenever lerp is off, or the scale is within 0.01 of the target, the row is set
                // back to a scale of one.
                UpdateScale(Vector3.one);
            }
        }

        private void UpdateScale(Vector3 scale)
        {
            myRecord.transform.localScale = scale;
            MyPlayerPosition.transform.localScale = scale;
        }

        public void ClearLeaderboard()
        {
            MyPlayerPosition.text = string.Empty;

            records.ForEach(record => record.Clear());
            myRecord.Clear();

            LeaderboardHeader.transform.SetAsFirstSibling();

            // Turning the layout group off and on makes it lay out the rows again after the header
            // moves.
            layoutGroup.enabled = false;
            layoutGroup.enabled = true;
        }

        public void ShowLeaderboard()
        {
            Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.OPEN_INGAME_LEADERBOARD);
            ShowLeaderboard(true);
        }

        public void HideLeaderboard()
        {
            ShowLeaderboard(false);
        }

        public void RefreshLeaderboard(SM_WORLD_LEADERBOARD packet)
        {
            int position = packet.currentPlayerPosition;
            short meKills = packet.currentPlayerPoints;

            // Zero or fewer points clears the player's row even while the panel is hidden.
            if (meKills <= 0)
                myRecord.Clear();

            if (Leaderboard.activeInHierarchy)
            {
                // i walks the packet's entries (rank i + 1) and j walks the rows, and the loop
                // ends once every row is handled. Example: with five rows, the player at rank 2
                // and six top players, the rows get ranks 1, 3, 4, 5 and 6. With only three top
                // players, the rows get 1 and 3, and the last three are hidden and cleared.
                int j = 0;
                for (int i = 0; j < records.Count; i++)
                {
                    if (i + 1 == position)
                        continue;
                    
                    if (i < packet.topPlayers.Length)
                    {
                        records[j].SetName(GetDisplayName(packet.topPlayers[i]));
                        records[j].SetPosition(i + 1);
                        records[j].SetKills(packet.topPlayers[i].points);
                        records[j].SetStatus(true);
                    }
                    else
                    {
                        records[j].SetStatus(false);
                        records[j].Clear();                    
                    }
                    
                    j++;
                }

                myRecord.SetStatus(meKills > 0);

                if (meKills > 0)
                {
                    MyPlayerPosition.text = position.ToString();
                    myRecord.SetPosition(position);
                    myRecord.SetName(GameDataContainer.PlayerData.Name);
                    myRecord.SetKills(meKills);
                    
                    // A rank change is announced only after a first rank exists; a smaller number
                    // means moving up, which plays the pulse.
                    if (previousPosition != int.MaxValue && previousPosition != position)
                    {
                        Singleton<GameController>.Instance.LeaderboardPositionChanged(previousPosition, position);
                        if (position < previousPosition)
                        {
                            PlayRankUpAnimation();
                        }
                    }
                    
                    MonoSingleton<AchievementService>.Instance.UpdateFishSize(meKills);
                    // Reported only on a move up to rank 5 or better; for example, moving from 7
                    // to 4 reports 4, while moving from 3 to 4 reports nothing.
                    if (position < previousPosition && position <= 5)
                    {
                        MonoSingleton<AchievementService>.Instance.UpdateLeaderBoardPos(position);
                    }
                    
                    // Updated only while the player has points and the panel is visible.
                    previousPosition = position;
                }

                LeaderboardHeader.transform.SetAsFirstSibling();

                layoutGroup.enabled = false;
                layoutGroup.enabled = true;
            }
        }

        private string GetDisplayName(WorldLeaderboardEntry record)
        {
            // string.Format turns a null display name into an empty string.
            return string.Format("{0}", record.DisplayName);
        }

        private void ShowLeaderboard(bool flag)
        {
            Leaderboard.SetActive(flag);
            // The show button is visible exactly when the panel is hidden.
            ButtonShowLeaderboard.gameObject.SetActive(!flag);
        }

        private void SetupLeaderboardPositions()
        {
            records = GetComponentsInChildren<ControllerLeaderboardRecord>(true).ToList();
            // The row tagged MyPlayerLeaderboardRecord becomes myRecord and is removed from
            // records, so the refresh loop does not overwrite it.
            myRecord = records.Find(record => record.gameObject.tag == Tags.MyPlayerLeaderboardRecord);

            records.Remove(myRecord);
        }

        private void PlayRankUpAnimation()
        {
            // Stops any running pulse, so a new rank-up restarts it from the current scale.
            StopAllCoroutines();
            StartCoroutine(StartRankUpAnimation(0.25f));
        }

        /// <summary>
        /// Runs only while this object is active in the hierarchy; with 0.25 s, each half lasts
        /// 0.125 s before lerp is turned off.
        /// </summary>
        private IEnumerator StartRankUpAnimation(float duration)
        {
            if (gameObject.activeInHierarchy)
            {
                lerp = true;

                targetScale = 1.8f;

                yield return new WaitForSeconds(duration / 2);

                targetScale = 1.0f;

                yield return new WaitForSeconds(duration / 2);

                lerp = false;
            }
        }

        private void AdjustBackgroundColor(int position)
        {
            // Color.clear marks the lack of a podium color, so ranks other than 1 to 3 use the
            // captured defaults; SetAllDirty makes each image redraw with its new color.
            Color32 color = Color.clear;
            switch (position)
            {
                case 1:
                    color = FirstPosition;
                    break;
                case 2:
                    color = SecondPosition;
                    break;
                case 3:
                    color = ThirdPosition;
                    break;
            }

            if (myRecord.Background != null)
            {
                myRecord.Background.color = color != Color.clear ? color : MyRecordDefaultColor;
                myRecord.Background.SetAllDirty();
            }

            if (ImgShowLeaderboard != null)
            {
                ImgShowLeaderboard.color = color != Color.clear ? color : OpenLeaderbordDefaultColor;
                ImgShowLeaderboard.SetAllDirty();
            }
        }
    }
}
