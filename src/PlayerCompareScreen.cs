/*
 * Fills a side-by-side comparison of two players on a "playerCompareScreen" object under the game
 * canvas. DrawPlayerCompareScreen first fills the two player cards and then draws the stat rows.
 * Card and bar child names switch to the "China" variants when Game.instance.IsChinaBuild is set.
 * Rows are named "Stat" plus an index; their titles follow the first player's keeper flag. Rows 6
 * and 7 are hidden when either player is a keeper, and rows with a -1 value are hidden. Each
 * visible bar pair splits its parent's width in proportion to the two values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    public class PlayerCompareScreen : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Needs the playerCompareScreen object under the game canvas; the lookups chain
        /// .gameObject and GetComponent on Find results without null checks.
        /// </summary>
        public void DrawPlayerCompareScreen(int player1, int player2)
        {
            var canvas = UI.GetInstance().gameCanvas;
            GameObject compareScreenContainer = canvas.transform.Find("playerCompareScreen").gameObject;

            FillPlayerCards(player1, player2);
            DrawStatBars(player1, player2);

        }

        private void FillPlayerCards(int player1, int player2)
        {
            var canvas = UI.GetInstance().gameCanvas;
            GameObject compareScreenContainer = canvas.transform.Find("playerCompareScreen").gameObject;
            // China builds use separately named card objects, so this choice must match the scene
            // layout.
            string player1Name = Game.instance.IsChinaBuild ? "Player1China" : "Player1";
            string player2Name = Game.instance.IsChinaBuild ? "Player2China" : "Player2";
            GameObject player1Card = compareScreenContainer.transform.Find(player1Name).gameObject;
            GameObject player2Card = compareScreenContainer.transform.Find(player2Name).gameObject;
            // Both attribute panels are initialised before any details, mini attributes or images
            // are drawn into them.
            player1Card.GetComponent<PlayerCard>().InitAttributesPanel();
            player2Card.GetComponent<PlayerCard>().InitAttributesPanel();

            player1Card.GetComponent<PlayerCard>().FillPlayerDetails(player1);
            player1Card.GetComponent<PlayerCard>().DrawPlayerMiniAttributes(player1, false);
            player1Card.GetComponent<PlayerCard>().GetPlayerImage(player1);
            player2Card.GetComponent<PlayerCard>().FillPlayerDetails(player2);
            player2Card.GetComponent<PlayerCard>().DrawPlayerMiniAttributes(player2, false);
            player2Card.GetComponent<PlayerCard>().GetPlayerImage(player2);

        }

        private void DrawStatBars(int playerID1, int playerID2)
        {

            var canvas = UI.GetInstance().gameCanvas;
            GameObject compareScreenContainer = canvas.transform.Find("playerCompareScreen").gameObject;

            PlayerAttributes attributesPlayer1 = Attributes.GetAttributesForDisplay(playerID1);
            PlayerAttributes attributesPlayer2 = Attributes.GetAttributesForDisplay(playerID2);

            // Titles are chosen from the first player's keeper flag only, even when only the
            // second player is a keeper.
            SetupStatTitles(attributesPlayer1.isKeeper);

            // The keeper title set fills rows 2 to 5 only, so rows 6 and 7 are hidden when either
            // player is a keeper.
            if (attributesPlayer1.isKeeper || attributesPlayer2.isKeeper)
            {
                compareScreenContainer.transform.Find("ComparisonContent/Stat" + 6).gameObject.SetActive(false);
                compareScreenContainer.transform.Find("ComparisonContent/Stat" + 7).gameObject.SetActive(false);
            }
            else
            {
                compareScreenContainer.transform.Find("ComparisonContent/Stat" + 6).gameObject.SetActive(true);
                compareScreenContainer.transform.Find("ComparisonContent/Stat" + 7).gameObject.SetActive(true);
            }

            // The loop length comes from the first player's array, and the second player's array
            // is indexed with the same i.
            for (int i = 0; i < attributesPlayer1.groupedAttrs.Length; ++i)
            {
                // A value of -1 in either player's attributes hides that row entirely.
                if (attributesPlayer1.groupedAttrs[i] == -1 || attributesPlayer2.groupedAttrs[i] == -1)
                {
                    compareScreenContainer.transform.Find("ComparisonContent/Stat" + i).gameObject.SetActive(false);
                    continue;
                }
                else if (compareScreenContainer.transform.Find("ComparisonContent/Stat" + i + "/StatBars") != null)
                {
                    // Rows below 6 are shown; rows 6 and up are shown only when neither player is
                    // a keeper.
                    compareScreenContainer.transform.Find("ComparisonContent/Stat" + i).gameObject.SetActive(i < 6 || !(attributesPlayer1.isKeeper || attributesPlayer2.isKeeper));

                    updateStatsBarWidth(compareScreenContainer.transform.Find("ComparisonContent/Stat" + i + "/StatBars").gameObject, attributesPlayer1.groupedAttrs[i], attributesPlayer2.groupedAttrs[i]);
                    compareScreenContainer.transform.Find("ComparisonContent/Stat" + i + "/P1StatVal").GetComponent<Text>().text = attributesPlayer1.groupedAttrs[i].ToString();
                    compareScreenContainer.transform.Find("ComparisonContent/Stat" + i + "/P2StatVal").GetComponent<Text>().text = attributesPlayer2.groupedAttrs[i].ToString();
                }

            }
        }

        private void SetupStatTitles(bool isKeeper)
        {
            GameObject compareScreenContainer = UI.GetInstance().gameCanvas.transform.Find("playerCompareScreen").gameObject;

            compareScreenContainer.transform.Find("ComparisonContent/Stat0/StatName").GetComponent<Text>().text = Translation.GetText("defending");
            compareScreenContainer.transform.Find("ComparisonContent/Stat1/StatName").GetComponent<Text>().text = Translation.GetText("attacking");

            if (isKeeper)
            {
                compareScreenContainer.transform.Find("ComparisonContent/Stat2/StatName").GetComponent<Text>().text = Translation.GetText("attr-shotStopping");
                compareScreenContainer.transform.Find("ComparisonContent/Stat3/StatName").GetComponent<Text>().text = Translation.GetText("attr-passing");
                compareScreenContainer.transform.Find("ComparisonContent/Stat4/StatName").GetComponent<Text>().text = Translation.GetText("attr-oneOnOnes");
                compareScreenContainer.transform.Find("ComparisonContent/Stat5/StatName").GetComponent<Text>().text = Translation.GetText("attr-aerialAbility");
            }
            else
            {
                compareScreenContainer.transform.Find("ComparisonContent/Stat2/StatName").GetComponent<Text>().text = Translation.GetText("attr-tackling");
                compareScreenContainer.transform.Find("ComparisonContent/Stat3/StatName").GetComponent<Text>().text = Translation.GetText("shooting");
                compareScreenContainer.transform.Find("ComparisonContent/Stat4/StatName").GetComponent<Text>().text = Translation.GetText("attr-passing");
                compareScreenContainer.transform.Find("ComparisonContent/Stat5/StatName").GetComponent<Text>().text = Translation.GetText("attr-dribbling");
                compareScreenContainer.transform.Find("ComparisonContent/Stat6/StatName").GetComponent<Text>().text = Translation.GetText("attr-strength");
                compareScreenContainer.transform.Find("ComparisonContent/Stat7/StatName").GetComponent<Text>().text = Translation.GetText("attr-pace");
            }
        }

        /// <summary>
        /// Gives 0.5 for equal values and moves away from it by half the difference relative to
        /// num1. For example, num1=80 and num2=60 give 25, then 0.125, so the result is 0.375. With
        /// num1=60 and num2=80 the result is about 0.667. A num1 of 0 is a float division by zero,
        /// giving infinity or NaN rather than an exception.
        /// </summary>
        private float GetPercentageDiff(float num1, float num2)
        {
            float firstOverSecond = ((num1 - num2) / num1) * 100;
            float percentDiff = Mathf.Abs(firstOverSecond / 100) * .50f;

            if (firstOverSecond < 0)
            {
                percentDiff = .50f + percentDiff;
            }
            else
            {
                percentDiff = .50f - percentDiff;
            }
            return percentDiff;
        }

        /// <summary>
        /// Splits the parent bar's width between the two players in proportion to their values,
        /// minus 5 units each. For example, a width of 300 with values 80 and 60 gives 300*80/140-5
        /// ≈ 166.4 and 300*60/140-5 ≈ 123.6.
        /// </summary>
        private void updateStatsBarWidth(GameObject statBar, float player1Val, float player2Val)
        {
            string player1Name = Game.instance.IsChinaBuild ? "Player1China" : "Player1";
            string player2Name = Game.instance.IsChinaBuild ? "Player2China" : "Player2";
            RectTransform player1Transform = statBar.transform.Find(player1Name).GetComponent<RectTransform>();
            RectTransform player2Transform = statBar.transform.Find(player2Name).GetComponent<RectTransform>();
            var parentRectTransform = statBar.GetComponent<RectTransform>();
            var parentWidth = parentRectTransform.rect.width;

            // If either value is 0 the bars keep their previous widths and are not reset.
            if(player1Val != 0 && player2Val != 0)
            {
                player1Transform.sizeDelta = new Vector2(parentWidth*(player1Val / (player1Val + player2Val)) - 5, player1Transform.sizeDelta.y);
                player2Transform.sizeDelta = new Vector2(parentWidth*(player2Val / (player1Val + player2Val)) - 5, player2Transform.sizeDelta.y);
            }
        }
    }
}
