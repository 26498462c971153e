/*
 * Shows the pre-match boost offer as player cards and animates each card's rating and attribute
 * numbers up to their boosted values. DrawPlayers takes a MatchdayBoost, fills three cards, wires
 * each card's button to SelectPlayer, reads the start values back from the drawn text and starts
 * the animation after 1.25 seconds. Update moves t from 0 to 1 over 1.5 seconds while
 * startAnimating is set. After a reward video, HandleRewardVideoCompleted either closes the modal
 * once all three players are boosted, or marks the last card completed and replays the animation
 * for the cards not yet picked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace cyberio
{
    public class MatchdayBoostModal : MonoBehaviour
    {
        MatchdayBoost matchdayBoost;

        /// <summary>
        /// This flag gates all animation in Update, and t tracks progress from 0 to 1 within a run.
        /// </summary>
        bool startAnimating = false;
        float duration = 1.5f;
        float[] startRating;
        float[] endRating;
        float[][] startAttributes;
        float[][] endAttributes;

        int numPlayers;
        Transform cardContainer;
        Transform[] cardHolders;
        GameObject[] playerRatingStar;
        GameObject[] playerAttributesPanel;
        bool[] selectedPlayers;

        float t = 0f;

        double lerpedRating;
        double lerpedAttribute;
        Color lerpedColour;
        Color finalColour;

        void Awake()
        {
            cardContainer = transform.Find("BottomPanel/Container/PlayerCardContainer").transform;
            // Update loops to numPlayers, but the rating arrays hold NUM_PLAYER_OPTIONS entries,
            // so the container is expected to hold exactly three cards.
            numPlayers = cardContainer.childCount;

            cardHolders = new Transform[numPlayers];
            playerRatingStar = new GameObject[numPlayers];
            playerAttributesPanel = new GameObject[numPlayers];
            selectedPlayers = new bool[numPlayers];

            int i = 0;
            foreach (Transform child in cardContainer)
            {
                cardHolders[i] = child;
                i++;
            }

            // Gold is the final colour for the attribute text of a boosted card.
            finalColour = Helpers.HexToColour("DBA920");

            SetCloseModalButton();
        }

        void Update()
        {
            if (startAnimating)
            {
                for (int idx = 0; idx < numPlayers; idx++)
                {
                    // do not animate players that already have been picked
                    if (selectedPlayers[idx])
                        continue;

                    // The value is interpolated and then rounded; going from 80 to 90 at t = 0.5
                    // shows 85.
                    lerpedRating = Math.Round(Mathf.Lerp(startRating[idx], endRating[idx], t));
                    playerRatingStar[idx].transform.Find("Num").GetComponent<Text>().text = lerpedRating.ToString();
                    // On the first frame of a run, a card left gold by an earlier run is reset to
                    // white with its star hidden, and the label is set to the gain, for example
                    // +10 for 80 to 90.
                    if (t == 0f)
                    {
                        if (playerRatingStar[idx].transform.Find("GoldStar").gameObject.activeSelf)
                        {
                            playerRatingStar[idx].transform.Find("GoldStar").gameObject.SetActive(false);

                            foreach (Transform childTransform in playerAttributesPanel[idx].transform)
                            {
                                childTransform.Find("Num").GetComponent<Text>().color = Color.white;
                            }
                        }
                        playerRatingStar[idx].transform.Find("GoldStar/RatingUpDown").GetComponent<Text>().text = "+" + (endRating[idx] - startRating[idx]);
                    }

                    // Rounding can reach the end value before t reaches 1; the star and the gold
                    // text appear as soon as it does.
                    if (lerpedRating == endRating[idx] && !playerRatingStar[idx].transform.Find("GoldStar").gameObject.activeSelf)
                    {
                        playerRatingStar[idx].transform.Find("GoldStar").gameObject.SetActive(true);

                        foreach (Transform childTransform in playerAttributesPanel[idx].transform)
                        {
                            childTransform.Find("Num").GetComponent<Text>().color = finalColour;
                        }
                    }

                    for (int a = 0; a < startAttributes[idx].Length; a++)
                    {
                        lerpedAttribute = Math.Round(Mathf.Lerp(startAttributes[idx][a], endAttributes[idx][a], t));
                        // Attribute colours fade from white to gold in step with t.
                        lerpedColour = Color.Lerp(Color.white, finalColour, t);
                        playerAttributesPanel[idx].transform.GetChild(a).Find("Num").GetComponent<Text>().text = lerpedAttribute.ToString();
                        playerAttributesPanel[idx].transform.GetChild(a).Find("Num").GetComponent<Text>().color = lerpedColour;
                    }
                }
                if (t < 1.0f)
                {
                    // The values for each frame are drawn before t advances, and once t reaches 1
                    // the run stops and t goes back to 0 for the next run.
                    t += Time.deltaTime / duration;
                    if (t >= 1f)
                    {
                        startAnimating = false;
                        t = 0f;
                    }
                }
            }
        }

        IEnumerator PauseAnimating(float time)
        {
            yield return new WaitForSeconds(time);
            // The coroutine only sets the flag, so t starts from whatever it holds, which is 0
            // after a finished run.
            startAnimating = true;
        }

        void RestartAnimations()
        {
            t = 0f;
            startAnimating = true;
        }

        public void DrawPlayers(MatchdayBoost matchdayBoost)
        {
            this.matchdayBoost = matchdayBoost;
            int[] boostPlayers = matchdayBoost.GetBoostPlayerOptions();
            float[] boostAmount = matchdayBoost.GetBoostPlayerAmounts();
            for (int i = 0; i < MatchdayBoost.NUM_PLAYER_OPTIONS; i++)
            {
                Transform cardHolder = cardHolders[i];
                PlayerCard playerCard = cardHolder.Find("PlayerCard").GetComponent<PlayerCard>();

                Text text = cardHolder.Find("Description/Text").GetComponent<Text>();
                GameObject rewardVideoBtn = cardHolder.Find("BoostPanel/BoostMorale").gameObject;

                int playerId = boostPlayers[i];
                FillPlayerCard(playerCard, playerId);
                FillBoostAmount(text, boostAmount[i]);
                SetRewardVideoButton(rewardVideoBtn, i);
            }

            InitAnimationPlayerRatings();
            // Waits 1.25 seconds, then starts the first animation run.
            StartCoroutine(PauseAnimating(1.25f));
        }

        public void HandleRewardVideoCompleted()
        {
            // The list stays empty unless a boost has been awarded; a full list of three means
            // every option has been taken.
            var finishedPlayers = matchdayBoost.GetSelectedPreMatchBoostPlayers();
            if (finishedPlayers.Count == MatchdayBoost.NUM_PLAYER_OPTIONS)
            {
                // close all modals and update the player rating boost panel info
                ModalController.Instance().CloseModal();
                UI.GetInstance().tacticsScreen.DrawPreMatchPlayerBoost();

            }
            else
            {
                // This is the live array from MatchdayBoost, so later awards show up here without
                // another fetch.
                selectedPlayers = matchdayBoost.GetSelectedPlayers();
                MarkClickedBoostAsCompleted();
                RestartAnimations();
            }
        }

        void MarkClickedBoostAsCompleted()
        {
            if (matchdayBoost != null)
            {
                int playerIdx = matchdayBoost.GetLastSelectedPlayer();
                // The last selected slot identifies which card swaps its boost button for the
                // Completed marker.
                cardHolders[playerIdx].Find("BoostPanel/BoostMorale").gameObject.SetActive(false);
                cardHolders[playerIdx].Find("BoostPanel/Completed").gameObject.SetActive(true);
            }
        }

        void InitAnimationPlayerRatings()
        {
            startRating = new float[MatchdayBoost.NUM_PLAYER_OPTIONS];
            endRating = new float[MatchdayBoost.NUM_PLAYER_OPTIONS];
            startAttributes = new float[MatchdayBoost.NUM_PLAYER_OPTIONS][];
            endAttributes = new float[MatchdayBoost.NUM_PLAYER_OPTIONS][];

            int[] boostPlayers = matchdayBoost.GetBoostPlayerOptions();
            byte[] boostNewRatings = matchdayBoost.GetBoostPlayerNewRatings();
            float[] boostAmount = matchdayBoost.GetBoostPlayerAmounts();
            for (int i = 0; i < MatchdayBoost.NUM_PLAYER_OPTIONS; i++)
            {
                Transform cardHolder = cardHolders[i];
                int playerId = boostPlayers[i];

                playerRatingStar[i] = cardHolder.Find("PlayerCard/OVRRATING").gameObject;
                // The start values are parsed from the text that FillPlayerCard drew, so this must
                // run after the cards are filled and their text must be numeric.
                startRating[i] = float.Parse(cardHolder.Find("PlayerCard/OVRRATING/Num").GetComponent<Text>().text);
                endRating[i] = (float)boostNewRatings[i];

                // An active outfield panel is used; otherwise the goalkeeper panel is animated.
                if (cardHolder.Find("PlayerCard/OutfieldAttrs").gameObject.activeSelf)
                {
                    playerAttributesPanel[i] = cardHolder.Find("PlayerCard/OutfieldAttrs").gameObject;
                }
                else
                {
                    playerAttributesPanel[i] = cardHolder.Find("PlayerCard/GKAttrs").gameObject;

                }
                startAttributes[i] = new float[playerAttributesPanel[i].transform.childCount];
                endAttributes[i] = new float[playerAttributesPanel[i].transform.childCount];

                int idx = 0;
                foreach (Transform childTransform in playerAttributesPanel[i].transform)
                {
                    startAttributes[i][idx] = float.Parse(childTransform.Find("Num").GetComponent<Text>().text);
                    // Attributes grow by the same percentage without rounding and are capped at
                    // 100; for example, 70 with 8% gives 75.6, which is displayed as 76.
                    endAttributes[i][idx] = Math.Min(startAttributes[i][idx] + startAttributes[i][idx] * (boostAmount[i] / 100), 100);
                    idx++;
                }
            }
        }

        void FillPlayerCard(PlayerCard playerCard, int playerId)
        {
            playerCard.InitAttributesPanel();
            playerCard.FillPlayerDetails(playerId);
            playerCard.DrawPlayerMiniAttributes(playerId);
            playerCard.GetPlayerImage(playerId);
        }

        void FillBoostAmount(Text text, float boostAmount)
        {
            text.text = Translation.GetText("player-attribues") + " +" + boostAmount.ToString() + "%";
        }

        void SetRewardVideoButton(GameObject rewardVideoButton, int idx)
        {
            rewardVideoButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("boost-rating");
            // idx is a parameter of this call, so each button's delegate selects its own slot.
            rewardVideoButton.GetComponent<Button>().onClick.AddListener(delegate
            {
                matchdayBoost.SelectPlayer(idx);
            });
        }

        void SetCloseModalButton()
        {
            // Closing also redraws the tactics boost panel, the same as after the third boost.
            transform.Find("TopPanel/CloseBtn").GetComponent<Button>().onClick.AddListener(delegate
            {
                ModalController.Instance().CloseModal();
                UI.GetInstance().tacticsScreen.DrawPreMatchPlayerBoost();
            });
        }
    }
}
