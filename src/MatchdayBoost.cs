/*
 * Holds the state of a pre-match rating boost offer. FillPlayerOptions places three distinct
 * players in slots, drawn from the managed club's fit, unsuspended first-team top players. It
 * gives each a percentage boost ranked by rating and a capped boosted rating. SelectPlayer records
 * a slot and shows a reward video, and AwardPreMatchBoost then marks that slot as chosen and sets
 * success. Until success is set, the id-based lookups return 0 and the selected-player list is
 * empty. The array getters hand out the live fields, so callers see later changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace cyberio
{
    public class MatchdayBoost
    {
        public const int NUM_PLAYER_OPTIONS = 3;
        public const int NUM_TOP_PLAYERS = 18;

        /// <summary>
        /// Player ids, where 0 means an empty slot; the array persists between fills, so valid
        /// picks are kept.
        /// </summary>
        int[] playerOptions = new int[NUM_PLAYER_OPTIONS];
        float[] playerBoostAmount = new float[NUM_PLAYER_OPTIONS];
        byte[] playerNewRating = new byte[NUM_PLAYER_OPTIONS];
        /// <summary>
        /// Stays -1 until SelectPlayer runs, and AwardPreMatchBoost uses it as an index, so
        /// SelectPlayer must come first.
        /// </summary>
        int selectedPlayerIdx = -1;
        bool[] selectedPlayer = new bool[NUM_PLAYER_OPTIONS];
        bool success = false;

        public bool FillPlayerOptions()
        {
            short homeClubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;

            List<int> topPlayers = GetPlayerChoices();

            // With fewer than three eligible players, the method returns false and leaves every
            // array unchanged.
            if (topPlayers.Count < NUM_PLAYER_OPTIONS)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < NUM_PLAYER_OPTIONS; i++)
                {
                    // A slot is refilled only when it is empty or its player no longer belongs to
                    // the home club; other slots keep their player.
                    var teamChanged = playerOptions[i] == 0 || Player.GetClubID(playerOptions[i]) != homeClubID;
                    if (teamChanged)
                        playerOptions[i] = SelectRandomPlayer(topPlayers);
                }
                var playerOptionsSortedByOvr = new List<int>(playerOptions);
                // The comparator b minus a sorts from the highest rating to the lowest.
                playerOptionsSortedByOvr.Sort((a, b) => Player.GetRating(b) - Player.GetRating(a));

                for (int i = 0; i < NUM_PLAYER_OPTIONS; i++)
                {
                    // Boosts run inversely to rank: the best of the three gets 5, the second gets
                    // 8 and the third gets 12.
                    if (playerOptionsSortedByOvr.IndexOf(playerOptions[i]) == 0) //best player gets least boost
                        playerBoostAmount[i] = 5f;
                    else if (playerOptionsSortedByOvr.IndexOf(playerOptions[i]) == 1) // 2nd best player gets medium boost
                        playerBoostAmount[i] = 8f;
                    else // other players get the highest amount of boost
                        playerBoostAmount[i] = 12f;

                    playerNewRating[i] = Player.GetRating(playerOptions[i]);

                    PlayerAttributes attributes = Attributes.GetAttributesForDisplay(playerOptions[i]);
                    byte startRating = (byte)attributes.groupedAttrs[0];
                    // The boost is rounded up and capped at 99; for example, a start of 80 with 12
                    // gives 80 + ceil(9.6) = 90, while 92 with 12 gives 104, which is capped to
                    // 99.
                    playerNewRating[i] = (byte)Math.Min(startRating + Math.Ceiling(playerBoostAmount[i] / 100f * startRating), 99);
                }
                return true;
            }
        }

        public void SelectPlayer(int index)
        {
            selectedPlayerIdx = index;
            // This only records the slot; nothing counts as boosted until AwardPreMatchBoost runs.
            AdsController.Instance.ShowRewardVideo(RewardVideoType.PreMatchPlayerBoost);
        }

        public bool DidUsePreMatchBoost()
        {
            return success;
        }

        public List<int> GetSelectedPreMatchBoostPlayers()
        {
            var result = new List<int>();
            if (success)
            {
                for (int i = 0; i < NUM_PLAYER_OPTIONS; i++)
                {
                    if (selectedPlayer[i])
                        result.Add(playerOptions[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Once success is set, this returns the amount for any of the three options, not just the
        /// chosen ones; for any other id it returns 0.
        /// </summary>
        public float GetSelectedPreMatchBoostAmount(int playerId)
        {
            if (success)
            {
                int idx = Array.IndexOf(playerOptions, playerId);
                if (idx != -1)
                {
                    return playerBoostAmount[idx];
                }
            }
            return 0;
        }

        public byte GetSelectedPreMatchNewRating(int playerId)
        {
            if (success)
            {
                int idx = Array.IndexOf(playerOptions, playerId);
                if (idx != -1)
                {
                    return playerNewRating[idx];
                }
            }
            return 0;
        }

        public int[] GetBoostPlayerOptions()
        {
            return playerOptions;
        }

        public float[] GetBoostPlayerAmounts()
        {
            return playerBoostAmount;
        }

        public byte[] GetBoostPlayerNewRatings()
        {
            return playerNewRating;
        }

        public void AwardPreMatchBoost()
        {
            selectedPlayer[selectedPlayerIdx] = true;
            success = true;
        }

        public bool[] GetSelectedPlayers()
        {
            return selectedPlayer;
        }

        public int GetLastSelectedPlayer()
        {
            return selectedPlayerIdx;
        }

        List<int> GetPlayerChoices()
        {
            var homeClub = Game.instance.ManagedClub[Game.instance.g_currUser];
            var fixture = Game.instance.g_matchday_nextfix;
            // Scans up to 150 top players and keeps those who are not injured today, not suspended
            // for this fixture's competition and in the first team, stopping at 18.
            List<int> topPlayers = Club.GetTopPlayers(homeClub.ClubID, 150);
            List<int> selectableTopPlayers = new List<int>();
            for (int i = 0; i < topPlayers.Count; i++)
            {
                var playerId = topPlayers[i];
                if (!Player.IsInjured(playerId, Game.instance.CurrentDate) &&
                    !Player.IsSuspended(playerId, homeClub.AssociationID, fixture.competitiontype, fixture.competitionid) &&
                    Player.GetFirstTeam(playerId))
                {
                    selectableTopPlayers.Add(playerId);
                }
                if (selectableTopPlayers.Count >= NUM_TOP_PLAYERS)
                    break;
            }
            return selectableTopPlayers;
        }

        /// <summary>
        /// Draws again until the id is not already in a slot, which keeps the three options
        /// distinct.
        /// </summary>
        int SelectRandomPlayer(List<int> topPlayers)
        {
            int playerId = 0;
            do
            {
                playerId = topPlayers.SelectRandomElement<int>();
            }
            while (Array.IndexOf(playerOptions, playerId) >= 0);

            return playerId;
        }
    }
}
