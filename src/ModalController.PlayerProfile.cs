/*
 * Builds and wires up several modal dialogs: a player profile card for a tactics lineup slot, a
 * full player profile, a formation picker, a world-search country list, and a routine that closes
 * the inbox message modal. Each Show method picks a desktop or mobile prefab, passes it to
 * DisplayModal, and stops if no panel comes back. It then fills child objects found by fixed
 * hierarchy paths. Button and toggle callbacks are closures over locals, so values such as the
 * player, lineup slot and heal cost are fixed when the modal opens. Closing works on the shared
 * activeModals list, the numModals counter and the activeModalPanel backdrop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace cyberio
{
    public partial class ModalController : MonoBehaviour
    {
        /// <summary>
        /// Fills the profile card for one lineup slot on the tactics screen. lineupIndex indexes
        /// both the current formation's slots and the stored player roles, so it must be a valid
        /// slot. formationData gives the position whose roles are offered. When tactics.isMatch is
        /// true the boost panels are hidden and clicking the card does nothing, so the card is
        /// read-only during a match.
        /// </summary>
        public void ShowPlayerProfileModalCard(TacticsPlayer player, int[] formationData, TacticsScreen tactics, int lineupIndex)
        {
            var clubID = Player.GetClubID(player.playerID);
            PlayerProfileScreen.ParticleObject = player.gameObject;
            // Ownership is passed to InitPlayerProfileScreenCard, which receives it together with
            // the player and club IDs.
            bool isUsersPlayer = clubID == Game.GetCurrentUserClubID();
            GameObject modal = null;
            var modalName = Game.isDesktop ? "PlayerProfileModalCard_Desktop" : "PlayerProfileModalCard";
            modal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modal, modalName, "Modals");
            // DisplayModal returns null when the modal can't be shown; everything below works on
            // the panel, so the method exits early.
            var modalPanel = DisplayModal(modal, Player.GetName(player.playerID));

            if (modalPanel == null)
            {
                return;
            }

            playerProfileScreen = modalPanel.GetComponent<PlayerProfileScreen>();
            playerProfileScreen.InitPlayerProfileScreenCard(isUsersPlayer, player.playerID, clubID);
            var playerCard = modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/CardHolder/PlayerCard");

            //For some reason, the playerCard has a button on it and i cant find where it is from prefab so code fix
            playerCard.GetComponent<Button>().onClick.RemoveAllListeners();
            // Listeners are cleared first so only this handler runs. Outside a match a click opens
            // the full player page; during a match the click does nothing.
            playerCard.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (!tactics.isMatch)
                {
                    UI.GetInstance().ShowPlayerPage(player.playerID);
                }

                return;
            });

            // Find returns null when a path is absent; both of these are null-checked further down
            // before anything is written to them.
            Transform desktopColumn2 = modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/CurrentSeasonsStats");

            Transform formBox = modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/FormBox");

            // All three boost panels are switched on here and their titles set; the branches below
            // then hide the ones that don't apply.
            modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Injury").gameObject.SetActive(true);
            modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Injury/Text").GetComponent<Text>().text = Translation.GetText("playerinfo-injured");

            modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Fitness").gameObject.SetActive(true);
            modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Fitness/Text").GetComponent<Text>().text = Translation.GetText("fitness-title");

            modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Morale").gameObject.SetActive(true);
            modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Morale/Text").GetComponent<Text>().text = Translation.GetText("Squad-Morale");

            Button fitnessButton = modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Fitness/BoostFitness").GetComponent<Button>();
            fitnessButton.onClick.RemoveAllListeners();
            // While Game.ShowOffineText is set, a server error toast appears instead of the boost.
            // Otherwise a confirm modal opens and, on confirm, closes itself before
            // PlayerProfileScreen.BoostFitness runs.
            fitnessButton.onClick.AddListener(() =>
            {
                if (!Game.ShowOffineText)
                {
                    Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("confirm"), () =>
                    {
                        Instance().CloseModal();
                        PlayerProfileScreen.BoostFitness();
                    });
                }
                else
                {
                    Helpers.ShowToast(Translation.GetText("error-server"));
                }
            });
            // The displayed price is the literal 25 for both the fitness and the morale boost.
            fitnessButton.transform.Find("CreditsText").GetComponent<Text>().text = (25).ToString();
            fitnessButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("boost-fitness");


            Button moraleButton = modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Morale/BoostMorale").GetComponent<Button>();
            moraleButton.onClick.RemoveAllListeners();
            // Same flow as the fitness button: offline shows the error toast, online asks for
            // confirmation, then closes that modal and calls BoostMoral.
            moraleButton.onClick.AddListener(() =>
            {
                if (!Game.ShowOffineText)
                {
                    Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("confirm"), () =>
                    {
                        Instance().CloseModal();
                        PlayerProfileScreen.BoostMoral();
                    });
                }
                else
                {
                    Helpers.ShowToast(Translation.GetText("error-server"));
                }
            });
            moraleButton.transform.Find("CreditsText").GetComponent<Text>().text = (25).ToString();
            moraleButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("Boost-Morale-Title");

            Button injuryButton = modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Injury/BoostFitness").GetComponent<Button>();
            injuryButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("Heal-Player-Title");
            // The heal cost is computed once when the card opens and captured by the heal button's
            // closure, so a confirmed heal passes this value. A player who isn't injured gets 0.
            double healCost = Player.IsInjured(player.playerID, Game.instance.CurrentDate) ? Player.getHealCost(player.playerID) : 0;
            injuryButton.onClick.RemoveAllListeners();
            injuryButton.onClick.AddListener(() =>
            {
                if (!Game.ShowOffineText)
                {
                    Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("confirm"), () =>
                    {
                        Instance().CloseModal();
                        PlayerProfileScreen.HealPlayer(healCost);
                    });
                }
                else
                {
                    Helpers.ShowToast(Translation.GetText("error-server"));
                }
            });
            injuryButton.transform.Find("CreditsText").GetComponent<Text>().text = healCost.ToString();

            // During a match all three boost panels are hidden, so no boost can be bought from the
            // card.
            if (tactics.isMatch)
            {
                modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Injury").gameObject.SetActive(false);
                modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Fitness").gameObject.SetActive(false);
                modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Morale").gameObject.SetActive(false);
            }
            else
            {
                if (Player.IsInjured(player.playerID, Game.instance.CurrentDate))
                {
                    var injuryReturn = Player.getInjuryReturnDate(player.playerID);
                    var injuryDuration = injuryReturn - Game.instance.CurrentDate;
                    // Longer injuries show rounded-up weeks and shorter ones rounded-up days. A
                    // return 12.5 days away gives ceil(12.5 / 7) = 2 weeks, while 3.2 days gives 4
                    // through the number-of-days template.
                    if (injuryDuration.TotalDays > 10)
                    {
                        modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Injury/LengthText").GetComponent<Text>().text = Math.Ceiling(injuryDuration.TotalDays / 7).ToString() + " " + Translation.GetText("weeks");
                    }
                    else
                    {
                        var injuryText = Translation.TemplateReplace(Translation.GetText("number-of-days"), new Dictionary<string, string> { { "number", Math.Ceiling(injuryDuration.TotalDays).ToString() } });
                        modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Injury/LengthText").GetComponent<Text>().text = injuryText;
                    }
                }

                // Morale is read twice for the current date, once for its name and once for its
                // sprite.
                modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Morale/CreditsText").GetComponent<Text>().text = Player.GetMoraleName(Player.GetMorale(player.playerID, Game.instance.CurrentDate));
                modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Morale/MoraleImage").GetComponent<Image>().sprite = UI.GetInstance().GetMoralSprite(Player.GetMorale(player.playerID, Game.instance.CurrentDate));

                modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Fitness/Fitness").GetComponent<Text>().text = Player.GetFitness(player.playerID, Game.instance.CurrentDate).ToString() + "%";

                ManagedClub currUserClubData = Game.GetCurrentUserClub(Game.instance.g_currUser);
                // The status record is looked up by player ID in the user's club, so this
                // non-match branch expects the player to have an entry there.
                PlayerStatusInfo pStatus = currUserClubData.PlayerStatus[player.playerID];

                // A panel is hidden when there is nothing to boost: injury when the player isn't
                // injured, fitness at exactly 100, morale at 9 or above.
                if (!Player.IsInjured(player.playerID, Game.instance.CurrentDate))
                {
                    modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Injury").gameObject.SetActive(false);
                }

                if (pStatus.fitness == 100)
                {
                    modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Fitness").gameObject.SetActive(false);
                }

                if (pStatus.morale >= 9)
                {
                    modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Morale").gameObject.SetActive(false);
                }

                // When both the injury and morale panels are still visible, fitness is hidden too,
                // so at most two of the three panels show at once.
                if (modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Injury").gameObject.activeSelf &&
                    modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Morale").gameObject.activeSelf)
                {
                    modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Fitness").gameObject.SetActive(false);
                }

                // The bar runs from 0 to 100 and targets the raw fitness value. The fill colour
                // uses fitness on a 0-10 scale, so 85 becomes 8.5 for getColourForText.
                modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Fitness/progbar").GetComponent<ProgressBar>().maxAmount = 100f;
                modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Fitness/progbar").GetComponent<ProgressBar>().targetAmount = pStatus.fitness;
                modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Fitness/progbar/Image").GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(337, 80);
                modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/BoostPanel/Fitness/progbar/Image").GetComponent<Image>().color = Game.instance.getColourForText(pStatus.fitness / 10f);

            }


            if (desktopColumn2 != null)
            {
                var playerStats = Player.GetStats(player.playerID);
                // The last entry of the stats list is treated as the current season, so the list
                // must hold at least one entry.
                var currSeasonStat = playerStats[playerStats.Count - 1];

                desktopColumn2.Find("Current Season Overview/Panel/title").GetComponent<Text>().text = Translation.GetText("current-season-overview");
                desktopColumn2.Find("Goals/Panel/title").GetComponent<Text>().text = Translation.GetText("goals");
                desktopColumn2.Find("Assists/Panel/title").GetComponent<Text>().text = Translation.GetText("assists");
                desktopColumn2.Find("Apps/Panel/title").GetComponent<Text>().text = Translation.GetText("Squad-Apps");
                desktopColumn2.Find("Cards/Panel/title").GetComponent<Text>().text = Translation.GetText("cards");
                desktopColumn2.Find("AvgRating/Panel/title").GetComponent<Text>().text = Translation.GetText("Squad-AvgPerformance");
                desktopColumn2.Find("MOTM/Panel/title").GetComponent<Text>().text = Translation.GetText("MoM");


                desktopColumn2.Find("Goals/Value").GetComponent<Text>().text = currSeasonStat.GS.ToString();
                desktopColumn2.Find("Assists/Value").GetComponent<Text>().text = currSeasonStat.Ass.ToString();
                // Appearances show starts with substitute appearances in brackets, for example "12
                // (3)". The average rating below is shown with two decimals.
                desktopColumn2.Find("Apps/Value").GetComponent<Text>().text = $"{currSeasonStat.App} ({currSeasonStat.SubApp})";
                desktopColumn2.Find("Cards/yellowVal").GetComponent<Text>().text = currSeasonStat.YC.ToString();
                desktopColumn2.Find("Cards/redVal").GetComponent<Text>().text = currSeasonStat.RC.ToString();
                desktopColumn2.Find("AvgRating/Value").GetComponent<Text>().text = currSeasonStat.AvP.ToString("F2");
                desktopColumn2.Find("MOTM/Value").GetComponent<Text>().text = currSeasonStat.MoM.ToString();
            }

            if (formBox != null)
            {
                formBox.Find("title").GetComponent<Text>().text = Translation.GetText("Squad-Form");
                List<byte> ratings = Player.GetPlayerForm(player.playerID);
                // Ratings fill labels rating1, rating2 and so on in order, so the prefab needs one
                // label per returned rating. A zero rating shows "-", while its colour still comes
                // from getColourForText.
                for (int i = 0; i < ratings.Count; i++)
                {
                    formBox.Find("rating" + (i + 1)).GetComponent<Text>().text = ratings[i] > 0 ? ratings[i].ToString() : "-";
                    formBox.Find("rating" + (i + 1)).GetComponent<Text>().color = Game.instance.getColourForText(ratings[i]);
                }
            }

            // Only players placed on the pitch get the role selector. Others have the instructions
            // panel hidden and see only their preferred role.
            if (player.usedFor == UsedFor.Pitch)
            {

                var panel = modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/PlayerInstructions/Body/Contents");
                var rowTemplate = panel.Find("TemplateRow").gameObject;
                rowTemplate.SetActive(false);
                // Rows left from an earlier opening are destroyed, keeping child 0. Unity defers
                // Destroy to the end of the frame, so childCount stays the same while this loop
                // runs.
                for (int i = 1; i < panel.childCount; ++i)
                {
                    Destroy(panel.GetChild(i).gameObject);
                }

                // pPos is this slot's tactical position in the club's current formation. The index
                // of the player's described role among that position's roles marks which row is
                // highlighted as preferred.
                var pPos = Tactics.GetTacticalPosFromPosition(FormationData.g_formations[(byte)tactics.GetTacticsReference().inst.formationid][lineupIndex].pos);
                int playerDescription = PlayerData.GetDescription(player.playerID);
                var role = (Tactics.PlayerRoles)playerDescription;
                var initialRoleSelection = Array.IndexOf(Tactics.AvailableRoles[pPos], role);

                // The offered roles come from formationData. The row that starts checked is the
                // one equal to roles[playerRoles[lineupIndex]], so the stored value is an index
                // into this list: a stored 2 turns on the row for roles[2].
                var roles = Tactics.AvailableRoles[Tactics.GetTacticalPosFromPosition(formationData)];
                var lineupIx = lineupIndex;

                for (var i = 0; i < roles.Length; ++i)
                {
                    var row = Instantiate(rowTemplate, panel, false);
                    row.transform.Find("Label").GetComponent<Text>().text = Tactics.GetRoleName(roles[i]);
                    row.SetActive(true);
                    // The role is copied each iteration because the toggle closure would otherwise
                    // see the shared loop variable after the loop ends.
                    var currentRole = roles[i];
                    var initialSelection = currentRole == roles[tactics.GetTacticsReference().inst.playerRoles[lineupIndex]];
                    row.GetComponent<Toggle>().isOn = initialSelection;
                    if (initialSelection)
                    {
                        player.SetRoleArrowSprite(currentRole);
                    }
                    // Turning a row on stores the role's index in roles, not the enum value,
                    // through SetPlayerRole, and updates the marker's arrow sprite. Turning a row
                    // off changes nothing.
                    row.GetComponent<Toggle>().onValueChanged.AddListener((bool value) =>
                    {
                        if (value)
                        {
                            tactics.SetPlayerRole(lineupIx, Array.IndexOf(roles, currentRole));
                            player.SetRoleArrowSprite(currentRole);
                        }
                    });
                    // The row for the player's own described role is tinted green whether or not
                    // it is the selected role.
                    if (initialRoleSelection == i)
                    {
                        row.GetComponent<Image>().color = Helpers.HexToColour("00AC7BFF");
                    }

                }

                modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/PlayerInstructions/Header/TitleText").GetComponent<Text>().text = Translation.GetText("tactice-roles");
                modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/PlayerInstructions/Header/CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
                {
                    Instance().CloseModal();
                });


                Transform preferredRoleDesktop = modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/PreferredRole");
                // The preferred-role text fills the template's Role placeholder with the player's
                // description string.
                preferredRoleDesktop.Find("RoleText").GetComponent<UnityEngine.UI.Text>().text = Translation.TemplateReplace(Translation.GetText("tactics-preferred-role"), new Dictionary<string, string> { { "Role", Helpers.GetPlayerDescriptionString(playerDescription) } });
            }
            else
            {
                // Off the pitch the role list is hidden and only the preferred role is shown.
                Transform trainingFocusMobile = modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/PlayerInstructions");
                trainingFocusMobile.gameObject.SetActive(false);

                RectTransform preferredRoleMobile = modalPanel.transform.Find("BottomPanel/Container/PlayerCardContainer/PreferredRole").GetComponent<RectTransform>();
                var playerDescriptionID = PlayerData.GetDescription(player.playerID);
                preferredRoleMobile.Find("RoleText").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("tactics-preferred-role"), new Dictionary<string, string> { { "Role", Helpers.GetPlayerDescriptionString(playerDescriptionID) } });
            }

            // In international desktop mode, while the match overlay's modal panel exists, the
            // international card is repositioned. offsetMin and offsetMax set its edges relative
            // to its anchors.
            if (Game.isInternational && Game.isDesktop && GameObject.Find("OverlayCanvasMatch/ModalPanel"))
            {
                GameObject modalObj = GameObject.Find("OverlayCanvasMatch/ModalPanel/PlayerProfileModalCard_Int");
                if (modalObj != null)
                {
                    RectTransform rectT1 = modalObj.GetComponent<RectTransform>();
                    rectT1.offsetMax = new Vector2(600, -300);
                    rectT1.offsetMin = new Vector2(600, 300);
                }
            }
        }

        /// <summary>
        /// Opens the full profile for any player ID. It picks the desktop or mobile prefab and
        /// initialises the screen with ownership before ShowPlayer fills it.
        /// </summary>
        public void ShowPlayerProfileModal(int playerID)
        {
            GameObject modal = null;
            var clubID = Player.GetClubID(playerID);
            bool isUsersPlayer = clubID == Game.GetCurrentUserClubID();
            var modalName = Game.isDesktop ? "PlayerProfileModal_Desktop" : "PlayerProfileModal";
            modal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modal, modalName, "Modals");
            var modalPanel = DisplayModal(modal, Player.GetName(playerID));

            if (modalPanel == null)
            {
                return;
            }

            playerProfileScreen = modalPanel.GetComponent<PlayerProfileScreen>();
            playerProfileScreen.InitPlayerProfileScreen(isUsersPlayer, playerID, clubID);
            playerProfileScreen.ShowPlayer(playerID);
        }

        /// <summary>
        /// Desktop loads its prefab straight from Resources, while mobile goes through the
        /// asset-bundle-or-resources loader. Choosing a box redraws the formation on screenRef.
        /// </summary>
        public void ShowTacticsFormationsModal(TacticsScreen screenRef)
        {
            GameObject modal = null;
            if (Game.isDesktop)
            {
                modal = Resources.Load<GameObject>("TacticsFormationsModal_Desktop");
            }
            else
            {
                modal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modal, "TacticsFormationsModal", "Modals");
            }

            var modalPanel = DisplayModal(modal, "Formations");

            if (modalPanel == null)
            {
                return;
            }

            GameObject panel = modalPanel.transform.Find("BottomPanel/FormationOptions").gameObject;

            GameObject boxPrefab = panel.transform.Find("FormationContent/ScrollView/FormationPanel/FormationBox").gameObject;


            panel.transform.Find("Title/CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                Instance().CloseModal();
            });

            // The user's current formation ID picks which box starts selected.
            byte fIDSelect = Game.instance.ManagedClub[Game.instance.g_currUser].currentTactics.inst.formationid;

            // Boxes are only generated while the template is the only child of its container, so a
            // panel that already holds clones is left as it is.
            if (boxPrefab.transform.parent.childCount == 1)
            {

                for (byte i = 0; i < FormationData.g_formations.Length; i++)
                {
                    // Empty entries in g_formations are skipped, so a box name such as "Formation
                    // 5" keeps the formation's index rather than a running count.
                    if (FormationData.g_formations[i].Length > 0)
                    {
                        // The index is copied so each toggle closure keeps its own formation ID
                        // instead of the shared loop byte.
                        byte formationID = i;
                        GameObject boxClone = Instantiate(boxPrefab);
                        boxClone.transform.SetParent(boxPrefab.transform.parent);
                        boxClone.transform.localScale = boxPrefab.transform.localScale;
                        boxClone.name = "Formation " + i;
                        boxClone.transform.Find("FormationTitle").GetComponentInChildren<Text>().text = FormationData.GetName(i);

                        if (formationID == fIDSelect)
                        {
                            boxClone.GetComponent<Toggle>().isOn = true;
                            boxClone.GetComponent<Image>().color = Helpers.HexToColour("04B07FFF");
                        }


                        // Any change recolours the box, green when on and grey when off, and calls
                        // DrawFormation with this box's ID. The call runs for a box turning off as
                        // well as on. A tutorial step that is waiting for an action is completed
                        // by the change.
                        boxClone.GetComponent<Toggle>().onValueChanged.AddListener((bool value) =>
                        {
                            if (value)
                            {
                                boxClone.GetComponent<Image>().color = Helpers.HexToColour("04B07FFF");
                            }
                            else
                            {
                                boxClone.GetComponent<Image>().color = Helpers.HexToColour("565656ff");
                            }

                            screenRef.DrawFormation(formationID);

                            if (Game.instance.tutorial.IsWaitingForAction())
                            {
                                Game.instance.tutorial.CompleteAction();
                            }
                        });

                        boxClone.SetActive(true);
                    }
                }
            }

            // The template is hidden after cloning, so only the clones are visible.
            boxPrefab.SetActive(false);
        }

        /// <summary>
        /// Removes the first inbox message modal found in the active list by the name Unity gives a
        /// cloned prefab. Once no modals remain, it destroys the shared backdrop and clears the
        /// active flag.
        /// </summary>
        public void CloseInboxMessageModal()
        {
            if (activeModals.Count > 0)
            {
                GameObject modalToRemove = null;
                int indexToRemove = -1;

                String extention = String.Empty;

                // International takes precedence over desktop. An international build looks for
                // "InboxMessageModal_Int(Clone)", and a mobile non-international one for
                // "InboxMessageModal(Clone)".
                if (Game.isInternational)
                {
                    extention = "_Int";

                }
                else if (Game.isDesktop)
                {
                    extention = "_Desktop";

                }

                // The search is bounded by numModals, the counter kept alongside the list, which
                // is decremented with each removal below.
                for (int i = 0; i < numModals; ++i)
                {
                    if (activeModals[i].name == "InboxMessageModal" + extention + "(Clone)")
                    {
                        modalToRemove = activeModals[i];
                        indexToRemove = i;
                        break;
                    }
                }

                if (modalToRemove != null)
                {
                    activeModals.RemoveAt(indexToRemove);
                    Destroy(modalToRemove);
                    numModals--;

                    // After the last modal goes, the backdrop is destroyed and modalPanelActive is
                    // cleared, so later code sees no modal panel open.
                    if (numModals == 0)
                    {
                        Destroy(activeModalPanel);
                        modalPanelActive = false;
                    }
                }
            }
        }

        /// <summary>
        /// Lists the popular countries of either of two continents in the world-search modal.
        /// Clicking one passes its index to SelectCountry and shows the league panel. Passing the
        /// same continent twice lists just that continent.
        /// </summary>
        public void SelectContinent(int continentID1, int continentId2)
        {
            GameObject worldSearchModal = null;
            worldSearchModal = Game.isDesktop ?
                                Resources.Load<GameObject>("Modals/WorldSearchlModal_Desktop") :
                                Resources.Load<GameObject>("Modals/WorldSearchlModal");

            var modal = DisplayModal(worldSearchModal, Translation.GetText("world-search"));
            if (modal == null)
            {
                return;
            }

            GameObject topPanel = modal.transform.Find("TopPanel").gameObject;
            GameObject bottomPanel = modal.transform.Find("BottomPanel").gameObject;


            var game = Game.instance;

            GameObject countryPanel = bottomPanel.transform.Find("CountryContainer").gameObject;
            GameObject countryContainer = countryPanel.transform.Find("Content").gameObject;

            GameObject compHeader = countryContainer.transform.Find("CompHeading").gameObject;

            GameObject leaguePanel = bottomPanel.transform.Find("LeagueContainer/Content/LeagueContent").gameObject;
            GameObject leagueContainer = bottomPanel.transform.Find("LeagueContainer/Content/LeagueHeading").gameObject;

            GameObject countryHeader = countryContainer.transform.Find("CountryHeading").gameObject;
            GameObject countryContent = countryContainer.transform.Find("CountryPanel").gameObject;


            GameObject countryScrollView = countryContent.transform.Find("ScrollView").gameObject;
            GameObject countryPanelGrid = countryScrollView.transform.Find("CountryContent").gameObject;
            GameObject countryRow = countryPanelGrid.transform.Find("CountryRow").gameObject;

            topPanel.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("world-search");
            countryHeader.transform.Find("Title").GetComponent<Text>().text = Translation.GetText("scout-all-countries");
            leagueContainer.transform.Find("Title").GetComponent<Text>().text = Translation.GetText("AllLeagues");
            countryPanel.SetActive(true);

            // Both competition rows are hidden. With the counter left at zero, the competition
            // heading is hidden as well.
            countryContainer.transform.Find("CompRow1").gameObject.SetActive(false);
            countryContainer.transform.Find("CompRow2").gameObject.SetActive(false);

            int numOfCompsAdded = 0;
            compHeader.SetActive(numOfCompsAdded > 0);

            // Rows from an earlier listing are destroyed, keeping only the CountryRow template.
            // Because Destroy is deferred, the children being enumerated stay in place during the
            // loop.
            foreach (Transform child in countryPanelGrid.transform)
            {
                if (child.name != "CountryRow")
                {
                    Destroy(child.gameObject);
                }
            }

            //only start at 4 so not to include XX and XE, so not to include unknown clubs/players
            for (int i = 4; i < game.g_CountryData.Count; i++)
            {
                CountryData country = game.g_CountryData[i];

                // A country qualifies only if it is marked Popular and its continent matches
                // either ID.
                if ((country.Continent == continentID1 && country.Popular) || (country.Continent == continentId2 && country.Popular))
                {
                    GameObject entry = Instantiate(countryRow);
                    entry.transform.SetParent(countryPanelGrid.transform);
                    entry.transform.localScale = countryRow.transform.localScale; //prefab of prefab needs this
                    entry.name = "Country " + country.Code;
                    entry.transform.Find("RowContent/Name").GetComponent<Text>().text = CountryData.GetName(i);
                    // The flag is looked up by country code, while the name is looked up by list
                    // index.
                    entry.transform.Find("RowContent/Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag(country.Code);

                    // The index is copied so each row's closure keeps its own country index
                    // instead of the shared loop variable.
                    int countryID = i;
                    entry.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        SelectCountry(countryID, modal);
                        leaguePanel.SetActive(true);
                    });

                    entry.SetActive(true);
                }
            }
        }

    }
}
