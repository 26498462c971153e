/*
 * Runs a player search screen. Static setter methods, called from the selection modals, store
 * filter values in shared static fields and record which filters are active in selectedAmount.
 * drawClubSearchScreen wires the buttons and then resets every filter. Pressing search starts the
 * search coroutine, which runs getResults mostly on a background thread through CielaSpike's
 * StartCoroutineAsync and switches to the Unity main thread where the UI or some lookups are read.
 * getResults narrows the global player table one filter at a time into the results field and sorts
 * it by value. drawSearchResults then clones a template row for up to 30 players, and the header
 * buttons reorder those rows in place by sibling index.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

using CielaSpike;

#pragma warning disable 0618

namespace cyberio
{
    public class ClubSearchScreen : MonoBehaviour
    {
        /// <summary>
        /// Candidate leagues for the chosen country and clubs for the chosen league, rebuilt by
        /// PopulateLeagues and PopulateClubs and passed to the league and club modals. Because they
        /// are static, they keep their contents across screen draws until the next country or
        /// league choice.
        /// </summary>
        private static Dictionary<int, LeagueData> leagueList = new Dictionary<int, LeagueData>();
        private static Dictionary<int, Club> clubList = new Dictionary<int, Club>();
        /// <summary>
        /// Working set of matches. getResults replaces it with a new dictionary at each filter
        /// step, and search passes the final set to drawSearchResults once the background task has
        /// finished.
        /// </summary>
        private Dictionary<int, PlayerData> results = new Dictionary<int, PlayerData>();
        private List<int> playersAlreadyAdded;
        /// <summary>
        /// Sign applied to every sort comparison. Each header click flips it, so the sort direction
        /// alternates across all columns together, not per column.
        /// </summary>
        static int multiplyer = 1;
        /// <summary>
        /// Position codes picked in the position modal. Each code is tested as a bit against a
        /// player's position value, and a match on any one of them keeps the player.
        /// </summary>
        public static List<int> selectedPositions = new List<int>() { };
        public static int roleID = 0;
        public static int natID = 0;
        public static int countryID = 0;
        public static int leagueID = 0;
        public static int clubID = 0;
        /// <summary>
        /// These bounds start at the same values that resetSearch restores. getResults treats an
        /// age maximum of 35 and a value maximum of 99999 as having no upper limit.
        /// </summary>
        public static int minRating = 61;
        public static int maxRating = 99;
        public static int minAge = 15;
        public static int maxAge = 35;
        public static int maxContractMonths = 24;
        /// <summary>
        /// Value bounds are held in thousands: SetValueToSearch divides by 1000, and getResults
        /// multiplies by 1000 again before comparing.
        /// </summary>
        public static int minVal = 0;
        public static int maxVal = 99999;
        public static int transferStatus = 0;
        /// <summary>
        /// One slot per filter: 0 position, 1 role, 2 nationality, 3 country, 4 league, 5 club, 6
        /// rating, 7 age, 8 value, 9 transfer status, 10 contract. The search button needs the
        /// slots to sum to at least 2 unless a name is typed. The country setter writes 2, so a
        /// country alone is enough, while any other single filter sums to 1. Slots 6 and 10 also
        /// decide whether the rating and contract filters run.
        /// </summary>
        public static int[] selectedAmount = new int[11];
        /// <summary>
        /// True while a search coroutine runs. The search button handler checks it, so a second
        /// click cannot start another search in the meantime.
        /// </summary>
        public static bool searching = false;
        /// <summary>
        /// Hex colour strings for the position buttons. They are assigned in drawClubSearchScreen
        /// and read by the position helpers through Helpers.HexToColour.
        /// </summary>
        public static string unselectedColour;
        public static string selectedColour;
        private static Dictionary<int, CountryData> nationalityList;
        /// <summary>
        /// Handles to the running search coroutine and its background task, kept so
        /// drawClubSearchScreen can stop a search that is still in progress.
        /// </summary>
        IEnumerator runResults;
        CielaSpike.Task task;


        /// <summary>
        /// Returns from the results list to the filter panel and keeps the current filter values.
        /// The league button is disabled again when no country is set, because PopulateLeagues
        /// fills the league list only for a chosen country.
        /// </summary>
        public static void backToSearchScreen()
        {
            GameObject searchScreen = UI.screens[6];
            GameObject container = searchScreen.transform.Find("Container").gameObject;
            container.SetActive(true);
            GameObject searchResults = searchScreen.transform.Find("SearchResults").gameObject;
            searchResults.SetActive(false);

            searchScreen.transform.Find("SearchBtn").gameObject.SetActive(true);
            searchScreen.transform.Find("BackSearchBtn").gameObject.SetActive(false);

            if (countryID == 0)
            {
                searchScreen.transform.Find("Container/Panel/PanelRight/LeagueSearch/Button").GetComponent<Button>().interactable = false;

            }
        }

        /// <summary>
        /// Prepares the screen for a new session. It stops any search in flight, clears results,
        /// attaches a handler to every button, sets the translated labels and finally calls
        /// resetSearch so the filters start from their defaults.
        /// </summary>
        public void drawClubSearchScreen()
        {
            Game game = Game.instance;
            // The task and coroutine are stopped before anything is reset, so an earlier search
            // does not keep running into the freshly drawn screen.
            if (task != null)
                task.Cancel();
            if(runResults != null)
                StopCoroutine(runResults);
            results.Clear();
            searching = false;
            GameObject OverlayCanvas = GameObject.Find("OverlayCanvas");
            GameObject searchScreen = UI.screens[6];
            GameObject container = searchScreen.transform.Find("Container").gameObject;
            GameObject panelLeft = container.transform.Find("Panel/PanelLeft").gameObject;
            GameObject panelRight = container.transform.Find("Panel/PanelRight").gameObject;
            // search disables the filter buttons and enables them again only at its end. Stopping
            // it midway above would leave them disabled, so they are enabled here.
            ToggleButtons(searchScreen, true);
            container.transform.Find("TitlePanel/Text").GetComponent<Text>().text = Translation.GetText("player-search");
            Toast toast = GameObject.Find("Toast").GetComponent<Toast>();



            // Shows the search icon and hides the spinner, because a stopped search may have left
            // the spinner showing.
            searchScreen.transform.Find("SearchBtn").gameObject.SetActive(true);
            searchScreen.transform.Find("SearchBtn/LoadSpin").gameObject.SetActive(false);
            searchScreen.transform.Find("SearchBtn/Image").gameObject.SetActive(true);

            searchScreen.transform.Find("BackSearchBtn").gameObject.SetActive(false);
            searchScreen.transform.Find("BackSearchBtn").gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                backToSearchScreen();
            });

            searchScreen.transform.Find("SearchBtn").gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                // Example: an age filter alone gives a sum of 1 and shows the toast. Age plus
                // rating gives 2 and starts a search. A typed name starts one with no other
                // filters set.
                if (selectedAmount.Sum() >= 2 || container.transform.Find("InputField").gameObject.GetComponent<InputField>().text != string.Empty)
                {
                    if (!searching)
                    {
                        // The enumerator is stored before it is started so drawClubSearchScreen
                        // can pass it to StopCoroutine later.
                        runResults = search();
                        StartCoroutine(runResults);
                    }
                }
                else if (!searching)
                {
                    toast.ShowToast(Translation.GetText("select-search-options"));
                }
            });

            searchScreen.transform.Find("ResetBtn").gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                resetSearch();
            });
            searchScreen.transform.Find("SearchBtn/Text").GetComponent<Text>().text = Translation.GetText("search");
            searchScreen.transform.Find("BackSearchBtn/Text").GetComponent<Text>().text = Translation.GetText("search");
            searchScreen.transform.Find("ResetBtn/Text").GetComponent<Text>().text = Translation.GetText("reset");

            // Clears the listeners on every button under Panel before the new ones below are
            // attached. This has to come first, or the new handlers would be removed too, and it
            // stops repeated draws from stacking duplicate modal openers on these buttons.
            Button[] AllButtons = container.transform.Find("Panel").GetComponentsInChildren<Button>();
            foreach (Button button in AllButtons)
            {
                button.onClick.RemoveAllListeners();
            }
            panelLeft.transform.Find("PositionSearch/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ModalController.Instance().ShowPlayerPosModal();
            });

            panelRight.transform.Find("RoleSearch/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ModalController.Instance().ShowPlayerRolesModal();
            });

            panelLeft.transform.Find("NationalitySearch/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ModalController.Instance().ShowPlayerNatModal();
            });

            panelRight.transform.Find("CountrySearch/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ModalController.Instance().ShowCountryModal();
            });

            panelRight.transform.Find("LeagueSearch/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ModalController.Instance().ShowLeaguesModal(leagueList);
            });
            panelRight.transform.Find("ClubSearch/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ModalController.Instance().ShowClubsModal(clubList);
            });

            panelRight.transform.Find("RatingSearch/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ModalController.Instance().ShowPlayerRatingModal(minRating, maxRating);
            });

            panelLeft.transform.Find("AgeSearch/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ModalController.Instance().ShowPlayerAgeModal(minAge, maxAge);
            });

            panelLeft.transform.Find("TransferStatusSearch/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ModalController.Instance().ShowTransferStatusModal();
            });

            panelRight.transform.Find("ValueSearch/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ModalController.Instance().ShowPlayerValueModal(minVal, maxVal);
            });

            panelRight.transform.Find("ContractLengthSearch/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ModalController.Instance().ShowContractLengthSearchModal(minVal);
            });
            // The league button stays disabled until SetCountryToSearch enables it, since the
            // league list is filled only after a country is chosen.
            panelRight.transform.Find("LeagueSearch/Button").GetComponent<Button>().interactable = false;

            panelLeft.transform.Find("PositionSearch/Text").GetComponent<Text>().text = Translation.GetText("position");
            panelLeft.transform.Find("NationalitySearch/Text").GetComponent<Text>().text = Translation.GetText("nationality");
            panelRight.transform.Find("CountrySearch/Text").GetComponent<Text>().text = Translation.GetText("country");
            panelRight.transform.Find("LeagueSearch/Text").GetComponent<Text>().text = Translation.GetText("league");
            panelLeft.transform.Find("AgeSearch/Text").GetComponent<Text>().text = Translation.GetText("Squad-Age");
            panelLeft.transform.Find("TransferStatusSearch/Text").GetComponent<Text>().text = Translation.GetText("transfer-status");
            panelRight.transform.Find("ValueSearch/Text").GetComponent<Text>().text = Translation.GetText("Squad-Value");
            container.transform.Find("InputField/Placeholder").GetComponentInChildren<Text>().text = Translation.GetText("enter-text");
            panelRight.transform.Find("ContractLengthSearch/Text").GetComponent<Text>().text = Translation.GetText("contract-expiry");
            // The colours are set here, before the position modal can call SetPositionToSearch or
            // ResetSelectedPositions, which tint buttons with them.
            unselectedColour = "565656FF";
            selectedColour = "00ac7bff";
            // Runs last, after the wiring, so the filter fields, the labels and the panel
            // visibility all start from their defaults.
            resetSearch();



        }

        /// <summary>
        /// Toggles one position in the multi-select, or clears all positions when -1 (the Any
        /// button) is passed. Selecting a position takes the highlight off Any. Removing the last
        /// selected position falls back to Any and restores the modal's button colours.
        /// </summary>
        public static void SetPositionToSearch(int position, GameObject btn)
        {
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            if (position != -1)
            {
                if (selectedPositions.Contains(position))
                {
                    selectedPositions.Remove(position);
                    btn.GetComponent<Image>().color = Helpers.HexToColour(unselectedColour);
                }
                else
                {
                    selectedPositions.Add(position);
                    SetAnyBtnUnselected();
                    btn.GetComponent<Image>().color = Helpers.HexToColour(selectedColour);
                }
                // The label joins the position names with ", " in the order they were picked; for
                // example, picking p1 then p2 shows name(p1), then ", ", then name(p2). Slot 0
                // stays 1 while at least one position is selected.
                if (selectedPositions.Count > 0)
                {
                    string positionresults = string.Empty;
                    int i = 0;
                    foreach (int pos in selectedPositions)
                    {
                        if (i > 0)
                        {
                            positionresults += ", ";
                        }
                        positionresults += Helpers.GetPlayerPositionString(pos);
                        i++;
                    }
                    searchScreen.transform.Find("Container/Panel/PanelLeft/PositionSearch/Button/Text").GetComponent<Text>().text = positionresults;
                    selectedAmount[0] = 1;
                }
                else
                {
                    searchScreen.transform.Find("Container/Panel/PanelLeft/PositionSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
                    ResetSelectedPositions();
                    selectedAmount[0] = 0;
                }
            }
            else
            {
                // Assigns a new empty list, so any earlier reference to the old list keeps its
                // entries.
                selectedPositions = new List<int>() { };
                searchScreen.transform.Find("Container/Panel/PanelLeft/PositionSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");

                ResetSelectedPositions();
                selectedAmount[0] = 0;
            }
        }

        /// <summary>
        /// Stores the role ID, shows the given name on the button and marks slot 1.
        /// </summary>
        public static void SetRoleToSearch(int role, string roleName)
        {
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            searchScreen.transform.Find("Container/Panel/PanelRight/RoleSearch/Button/Text").GetComponent<Text>().text = roleName;
            roleID = role;
            selectedAmount[1] = 1;
        }

        /// <summary>
        /// Stores the nationality ID, which getResults compares with each player's CountryDataID,
        /// and marks slot 2.
        /// </summary>
        public static void SetNatToSearch(int associd, string countryName)
        {
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            searchScreen.transform.Find("Container/Panel/PanelLeft/NationalitySearch/Button/Text").GetComponent<Text>().text = countryName;
            natID = associd;
            selectedAmount[2] = 1;
        }

        /// <summary>
        /// Stores the association ID and enables the league button. The country label and the
        /// league list are set by PopulateLeagues, not here. Slot 3 gets 2, which passes the search
        /// button's threshold on its own.
        /// </summary>
        public static void SetCountryToSearch(int associd, string countryName)
        {
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            countryID = associd;
            selectedAmount[3] = 2;
            searchScreen.transform.Find("Container/Panel/PanelRight/LeagueSearch/Button").GetComponent<Button>().interactable = true;
        }

        /// <summary>
        /// Sets the league shown and filtered on and marks slot 4. getResults compares each
        /// player's current club league with this ID.
        /// </summary>
        public static void SetLeagueIdToSearch(int leagueId, string leagueName)
        {
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            searchScreen.transform.Find("Container/Panel/PanelRight/LeagueSearch/Button/Text").GetComponent<Text>().text = leagueName;
            leagueID = leagueId;
            selectedAmount[4] = 1;
        }

        /// <summary>
        /// Sets the club filter and marks slot 5. PopulateClubs clears it again whenever the league
        /// changes.
        /// </summary>
        public static void SetClubIdToSearch(int clubId, string clubName)
        {
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            searchScreen.transform.Find("Container/Panel/PanelRight/ClubSearch/Button/Text").GetComponent<Text>().text = clubName;
            clubID = clubId;
            selectedAmount[5] = 1;
        }

        /// <summary>
        /// Shows one number when the bounds are equal, otherwise "min-max"; for example, 70 and 80
        /// show "70-80". Slot 6 must be set for getResults to apply the range, so the default 61–99
        /// has no effect until this runs.
        /// </summary>
        public static void SetRatingToSearch(int minRat, int maxRat)
        {
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            searchScreen.transform.Find("Container/Panel/PanelRight/RatingSearch/Button/Text").GetComponent<Text>().text = minRat == maxRat ? minRat.ToString() : minRat.ToString() + "-" + maxRat.ToString();
            minRating = minRat;
            maxRating = maxRat;
            selectedAmount[6] = 1;
        }

        /// <summary>
        /// Example: 20 and 35 show "20-35+". Because getResults skips the upper bound when maxAge
        /// is 35, the label marks it as open. The lower bound is always applied, 15 by default.
        /// </summary>
        public static void SetAgeToSearch(int minA, int maxA)
        {
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            searchScreen.transform.Find("Container/Panel/PanelLeft/AgeSearch/Button/Text").GetComponent<Text>().text = minA == maxA ? minA.ToString() : minA.ToString() + "-" + maxA.ToString();
            if (minA == 35 || maxA == 35)
            {
                searchScreen.transform.Find("Container/Panel/PanelLeft/AgeSearch/Button/Text").GetComponent<Text>().text += "+";
            }
            minAge = minA;
            maxAge = maxA;
            selectedAmount[7] = 1;
        }

        /// <summary>
        /// Values arrive in full units and are stored truncated to thousands; for example,
        /// 2,500,750 becomes 2500 and is later compared as 2,500,000. A "+" is added when either
        /// raw bound is 99999.
        /// </summary>
        public static void SetValueToSearch(int minA, int maxA)
        {
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            searchScreen.transform.Find("Container/Panel/PanelRight/ValueSearch/Button/Text").GetComponent<Text>().text = minA == maxA ? Helpers.GetValueText(minA, true) : Helpers.GetValueText(minA, true) + "-" + Helpers.GetValueText(maxA, true);
            if (minA == 99999 || maxA == 99999)
            {
                searchScreen.transform.Find("Container/Panel/PanelRight/ValueSearch/Button/Text").GetComponent<Text>().text += "+";
            }
            minVal = minA / 1000;
            maxVal = maxA / 1000;
            selectedAmount[8] = 1;
        }

        /// <summary>
        /// Status 0 (any) clears slot 9, and 1 to 4 set the matching label and mark the slot. Other
        /// values are still stored, but they change no label and match no case in getResults, so no
        /// transfer filter runs.
        /// </summary>
        public static void SetTransferStatusToSearch(int status)
        {
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            switch (status)
            {
                case 0:
                    searchScreen.transform.Find("Container/Panel/PanelLeft/TransferStatusSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
                    selectedAmount[9] = 0;
                    break;
                case 1:
                    searchScreen.transform.Find("Container/Panel/PanelLeft/TransferStatusSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("not-listed");
                    selectedAmount[9] = 1;
                    break;
                case 2:
                    searchScreen.transform.Find("Container/Panel/PanelLeft/TransferStatusSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("transfer-listed");
                    selectedAmount[9] = 1;
                    break;
                case 3:
                    searchScreen.transform.Find("Container/Panel/PanelLeft/TransferStatusSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("loan-listed");
                    selectedAmount[9] = 1;
                    break;
                case 4:
                    searchScreen.transform.Find("Container/Panel/PanelLeft/TransferStatusSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("free-agent");
                    selectedAmount[9] = 1;
                    break;
            }
            transferStatus = status;
        }

        /// <summary>
        /// Maps a preset to an upper limit in months. getResults compares whole months remaining,
        /// so FreeAgent (0) keeps only contracts with fewer than about 30.44 days left; for
        /// example, 20 days rounds to 0 and passes, while 31 days gives 1 and fails. Unknown
        /// presets fall back to 24.
        /// </summary>
        public static void SetContractLengthToSearch(Constants.SearchEnquiry searchReq)
        {
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            switch (searchReq)
            {

                case Constants.SearchEnquiry.FreeAgent:
                    maxContractMonths = 0;
                    break;
                case Constants.SearchEnquiry.ThreeMonths:
                    maxContractMonths = 3;
                    break;
                case Constants.SearchEnquiry.SixMonths:
                    maxContractMonths = 6;
                    break;
                case Constants.SearchEnquiry.TwelveMonths:
                    maxContractMonths = 12;
                    break;
                case Constants.SearchEnquiry.EighteenMonths:
                    maxContractMonths = 18;
                    break;
                case Constants.SearchEnquiry.TwentyFourMonths:
                    maxContractMonths = 24;
                    break;
                default:
                    maxContractMonths = 24;
                    break;
            }
            // The label comes from the preset itself, not from the stored month count.
            searchScreen.transform.Find("Container/Panel/PanelRight/ContractLengthSearch/Button/Text").GetComponent<Text>().text = Translation.GetContractSearchEnquiryString(searchReq);
            selectedAmount[10] = 1;
        }

        /// <summary>
        /// Builds a "min - max" label from two month counts. Only max is stored for filtering; min
        /// changes the label alone.
        /// </summary>
        public static void SetContractLengthToSearch(int min, int max)
        {
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            // This text is replaced just below by the years-and-months form.
            searchScreen.transform.Find("Container/Panel/PanelRight/ContractLengthSearch/Button/Text").GetComponent<Text>().text = min == max ? min.ToString() : min.ToString() + "-" + max.ToString();
            // Example: min 18 gives 1 year and 6 months, so both parts are shown. Min 24 gives
            // years only, min 6 gives months only, and min 0 shows the months template with 0.
            int years = min / 12;
            int months = min % 12;
            string nYears = Translation.TemplateReplace(Translation.GetText("num-years"), new Dictionary<string, string> { { "Number", years.ToString() } });
            string nMonths = Translation.TemplateReplace(Translation.GetText("num-months"), new Dictionary<string, string> { { "months", months.ToString() } });
            if (months != 0)
            {
                searchScreen.transform.Find("Container/Panel/PanelRight/ContractLengthSearch/Button/Text").GetComponent<Text>().text = (min >= 12) ? nYears + " " + nMonths : nMonths;
            }
            else
            {
                searchScreen.transform.Find("Container/Panel/PanelRight/ContractLengthSearch/Button/Text").GetComponent<Text>().text = (min >= 12) ? nYears : nMonths;
            }
            years = max / 12;
            months = max % 12;
            nYears = Translation.TemplateReplace(Translation.GetText("num-years"), new Dictionary<string, string> { { "Number", years.ToString() } });
            nMonths = Translation.TemplateReplace(Translation.GetText("num-months"), new Dictionary<string, string> { { "months", months.ToString() } });
            // Appends the separator, then the max part by the same rule; for example, max 30 adds
            // 2 years and 6 months.
            searchScreen.transform.Find("Container/Panel/PanelRight/ContractLengthSearch/Button/Text").GetComponent<Text>().text += " - ";
            if (months != 0)
            {
                searchScreen.transform.Find("Container/Panel/PanelRight/ContractLengthSearch/Button/Text").GetComponent<Text>().text += (max >= 12) ? nYears + " " + nMonths : nMonths;
            }
            else
            {
                searchScreen.transform.Find("Container/Panel/PanelRight/ContractLengthSearch/Button/Text").GetComponent<Text>().text += (max >= 12) ? nYears : nMonths;
            }
            // This value is what getResults compares against the months remaining on each
            // contract.
            maxContractMonths = max;
            selectedAmount[10] = 1;
        }

        /// <summary>
        /// Sets every position button in the modal back to the unselected colour and highlights
        /// Any. The position buttons are taken to start at child index 2 of the list content, one
        /// per entry of GetAllPlayerPositions, in that order.
        /// </summary>
        public static void ResetSelectedPositions()
        {
            GameObject PlayerPosModal = ModalController.Instance().playerPosModal;
            GameObject list = PlayerPosModal.transform.Find("BottomPanel/ScrollView/Content").gameObject;
            int[] positions = Constants.GetAllPlayerPositions();
            for (int i = 0; i < positions.Length; i++)
            {
                GameObject btn = list.transform.GetChild(i + 2).gameObject;
                btn.GetComponent<Image>().color = Helpers.HexToColour(unselectedColour);
            }
            list.transform.Find("AnyBtn").GetComponent<Image>().color = Helpers.HexToColour(selectedColour);
        }

        /// <summary>
        /// Takes the highlight off the modal's Any button without touching the individual position
        /// buttons.
        /// </summary>
        public static void SetAnyBtnUnselected()
        {
            GameObject PlayerPosModal = ModalController.Instance().playerPosModal;
            GameObject list = PlayerPosModal.transform.Find("BottomPanel/ScrollView/Content").gameObject;
            list.transform.Find("AnyBtn").GetComponent<Image>().color = Helpers.HexToColour(unselectedColour);
        }

        /// <summary>
        /// Fills leagueList with every league whose association matches and shows the country name.
        /// It then selects the first league automatically: its name goes on the label, its clubs go
        /// into clubList and its ID goes into leagueID. As a result, picking a country also limits
        /// results to that first league until another is chosen, and slot 4 is left as it was.
        /// </summary>
        public static void PopulateLeagues(int associd)
        {
            leagueList.Clear();
            foreach (int leagueId in Game.instance.g_LeagueData.Keys)
            {
                LeagueData league = Game.instance.g_LeagueData[leagueId];
                if (league.AssociationID == associd)
                {
                    leagueList.Add(leagueId, league);
                }
            }
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            searchScreen.transform.Find("Container/Panel/PanelRight/CountrySearch/Button/Text").GetComponent<Text>().text = CountryData.GetName(associd);
            // Expects at least one league for the association, since First throws
            // InvalidOperationException on an empty sequence.
            searchScreen.transform.Find("Container/Panel/PanelRight/LeagueSearch/Button/Text").GetComponent<Text>().text = leagueList.First().Value.Name;
            PopulateClubs(leagueList.First().Value);
            leagueID = leagueList.First().Value.LeagueID;
        }

        /// <summary>
        /// Rebuilds clubList from the league's club IDs, then resets the club filter to any (ID 0,
        /// slot 5 cleared), so a club from the previous league cannot stay selected.
        /// </summary>
        public static void PopulateClubs(LeagueData league)
        {
            clubList.Clear();
            foreach (short clubId in league.ClubIDs)
            {
                Club club = Game.instance.g_ClubData[clubId];
                clubList.Add(clubId, club);
            }
            GameObject canvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = canvas.transform.Find("searchScreen").gameObject;
            searchScreen.transform.Find("Container/Panel/PanelRight/ClubSearch/Button/Text").GetComponent<Text>().text = "Any";
            clubID = 0;
            selectedAmount[5] = 0;
        }

        /// <summary>
        /// Enables or disables every filter button. It scans all descendants of both panels,
        /// including inactive ones, and toggles the Button child of each object whose name contains
        /// "Search", such as AgeSearch. Every matching object must have a child named Button.
        /// </summary>
        public void ToggleButtons(GameObject searchScreen, bool toggle)
        {
            Transform[] leftCategories = searchScreen.transform.Find("Container/Panel/PanelLeft").GetComponentsInChildren<Transform>(true);
            foreach (Transform category in leftCategories)
            {
                if (category.name.Contains("Search"))
                {
                    category.transform.Find("Button").GetComponent<Button>().interactable = toggle;
                }
            }

            Transform[] rightCategories = searchScreen.transform.Find("Container/Panel/PanelRight").GetComponentsInChildren<Transform>(true);
            foreach (Transform category in rightCategories)
            {
                if (category.name.Contains("Search"))
                {
                    category.transform.Find("Button").GetComponent<Button>().interactable = toggle;
                }
            }
        }

        /// <summary>
        /// Main-thread coroutine. It marks searching, disables the filter buttons and swaps the
        /// icon for the spinner, then runs getResults and waits for its task. After the task
        /// completes it draws the results, and only then restores the buttons and clears the flag,
        /// so no second search can start on a half-built list.
        /// </summary>
        public IEnumerator search()
        {
            searching = true;
            Game game = Game.instance;
            GameObject gameCanvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
            ToggleButtons(searchScreen, false);
            searchScreen.transform.Find("SearchBtn/Image").gameObject.SetActive(false);

            searchScreen.transform.Find("SearchBtn/LoadSpin").gameObject.SetActive(true);
            // Perform task from thread pool
            results.Clear();
            // StartCoroutineAsync runs getResults off the main thread and returns its task handle
            // through the out parameter. The handle is stored in the field so drawClubSearchScreen
            // can cancel it.
            this.StartCoroutineAsync(getResults(), out task);
            yield return task.Wait();



            drawSearchResults(results);
            searchScreen.transform.Find("SearchBtn/LoadSpin").gameObject.SetActive(false);
            searchScreen.transform.Find("SearchBtn/Image").gameObject.SetActive(true);
            searching = false;
            ToggleButtons(searchScreen, true);
        }

        /// <summary>
        /// Applies the filters in a fixed order to the global player table. Each step rebuilds
        /// results from the previous one, so a filter only ever narrows the set. Ninja.JumpToUnity
        /// and Ninja.JumpBack move execution between the Unity main thread and the background
        /// thread.
        /// </summary>
        protected IEnumerator getResults()
        {
            Game game = Game.instance;
            // Reading the input field and showing the spinner use the Unity API, so execution
            // moves to the main thread for them and back before the filtering.
            yield return Ninja.JumpToUnity;
            GameObject gameCanvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
            GameObject container = searchScreen.transform.Find("Container").gameObject;
            searchScreen.transform.Find("SearchBtn/LoadSpin").gameObject.SetActive(true);
            GameObject PlayerNameSearch = searchScreen.transform.Find("Container/InputField").gameObject;
            int[] positions = Constants.GetAllPlayerPositions();
            string searchString = PlayerNameSearch.GetComponent<InputField>().text.ToLower();
            yield return Ninja.JumpBack;
            Dictionary<int, PlayerData> playerData = game.g_PlayerData;
            // Starting set: players that exist and whose Status is not 1.
            results = playerData.Where(kvp =>
                    PlayerData.PlayerExists(kvp.Key) && kvp.Value.Status != 1).ToDictionary(i => i.Key, i => i.Value);

            // Diacritics are removed from both the query and the names, so accented and unaccented
            // spellings match. The query was already lowercased on the main thread.
            searchString = Helpers.RemoveDiacritics(searchString);
            if (searchString != string.Empty)
            {
                // Players with Status 0 match on forename, surname or "forename surname". Any
                // Status 0 entry with a null forename or surname is dropped. Players with another
                // Status match on the name from Player.GetName instead.
                results = results.Where(kvp => (kvp.Value.Forename != null && kvp.Value.Surname != null && kvp.Value.Status == 0 && (
                       Helpers.RemoveDiacritics(kvp.Value.Forename).ToLower().Contains(searchString)
                    || Helpers.RemoveDiacritics(kvp.Value.Surname).ToLower().Contains(searchString)
                    || Helpers.RemoveDiacritics(kvp.Value.Forename.ToLower() + " " + Helpers.RemoveDiacritics(kvp.Value.Surname.ToLower())).Contains(searchString)
                ) || (kvp.Value.Status != 0 && Helpers.RemoveDiacritics(Player.GetName(kvp.Key, false)).ToLower().Contains(searchString)))).ToDictionary(i => i.Key, i => i.Value);
            }

            // Union over the selected positions. Each pass adds the players whose position value
            // shares that bit, and GroupBy keeps one entry per player. For example, with positions
            // 1 and 4 selected, a player whose value is 5 matches both passes but appears once.
            if (selectedPositions.Count > 0)
            {
                Dictionary<int, PlayerData> temp = new Dictionary<int, PlayerData>();
                foreach (int pos in selectedPositions)
                {
                    temp = temp.Concat(results.Where(kvp => (Player.GetPosition(kvp.Key) & pos) > 0).ToDictionary(i => i.Key, i => i.Value)).GroupBy(e => e.Key).ToDictionary(i => i.Key, i => i.First().Value);
                }
                results = temp;
            }

            if (natID != 0)
            {
                //Check country is correct
                results = results.Where(kvp => (kvp.Value.CountryDataID == natID)).ToDictionary(i => i.Key, i => i.Value);
            }

            // Compares the country with the association of the player's club on the current game
            // date.
            if (countryID != 0)
            {
                //Check country is correct
                results = results.Where(kvp => (countryID == Club.GetAssociationID(Player.GetClubID(kvp.Key, game.CurrentDate)))).ToDictionary(i => i.Key, i => i.Value);
            }

            // Transfer status: 1 keeps players on neither list, 2 keeps the transfer list, 3 keeps
            // the loan list, and 4 keeps players with club ID 0 on the current date who are
            // younger than 37. Case 4 also sets the shared clubID to 0, so the club filter below
            // is skipped and the club choice is cleared for later searches.
            switch (transferStatus)
            {
                case 1:
                    results = results.Where(kvp => (!Transfers.IsPlayerOnTransferList(kvp.Key, true) && !Transfers.isPlayerOnLoanList(kvp.Key))).ToDictionary(i => i.Key, i => i.Value);
                    break;
                case 2:
                    results = results.Where(kvp => Transfers.IsPlayerOnTransferList(kvp.Key, true)).ToDictionary(i => i.Key, i => i.Value);
                    break;
                case 3:
                    results = results.Where(kvp => Transfers.isPlayerOnLoanList(kvp.Key)).ToDictionary(i => i.Key, i => i.Value);
                    break;
                case 4:
                    clubID = 0;
                    results = results.Where(kvp => (clubID == Player.GetClubID(kvp.Key, game.CurrentDate) && Player.GetAge(kvp.Key) < 37)).ToDictionary(i => i.Key, i => i.Value);
                    break;

            }
            // leagueID can be set without a league pick, because choosing a country makes
            // PopulateLeagues select the first league.
            if (leagueID != 0)
            {
                results = results.Where(kvp => (leagueID == Club.GetLeagueDataId(Player.GetClubID(kvp.Key, game.CurrentDate)))).ToDictionary(i => i.Key, i => i.Value);
            }
            if (clubID != 0)
            {
                results = results.Where(kvp => (clubID == Player.GetClubID(kvp.Key, game.CurrentDate))).ToDictionary(i => i.Key, i => i.Value);
            }
            // The rating range applies only once slot 6 has been marked by SetRatingToSearch.
            if (selectedAmount[6] == 1) //rating
            {
                results = results.Where(kvp => (Player.GetRating(kvp.Key) >= minRating && Player.GetRating(kvp.Key) <= maxRating)).ToDictionary(i => i.Key, i => i.Value);
            }
            //contract length
            if (selectedAmount[10] == 1) //contract length
            {
                // Days remaining are turned into whole months by dividing by 30.44 and truncating.
                // For example, 400 days gives 13.14, which becomes 13: that passes a limit of 18
                // but not 12.
                results = results.Where(kvp => ((int)(Player.GetDaysRemainingOnContract(kvp.Key) / 30.44) <= maxContractMonths)).ToDictionary(i => i.Key, i => i.Value);
            }
            // The age and value filters run on the main thread.
            yield return Ninja.JumpToUnity;
            //age
            results = results.Where(kvp => ((Player.GetAge(kvp.Key) >= minAge))).ToDictionary(i => i.Key, i => i.Value);
            // An upper bound of 35 means no maximum, matching the "+" label from SetAgeToSearch.
            if (maxAge != 35)
            {
                results = results.Where(kvp => ((Player.GetAge(kvp.Key) <= maxAge))).ToDictionary(i => i.Key, i => i.Value);
            }
            yield return Ninja.JumpToUnity;
            //Value
            results = results.Where(kvp => ((Player.GetValue(kvp.Key, false, Game.instance.CurrentDate) >= minVal * 1000))).ToDictionary(i => i.Key, i => i.Value);
            if (maxVal != 99999)
            {
                results = results.Where(kvp => ((Player.GetValue(kvp.Key, false, Game.instance.CurrentDate) <= maxVal * 1000))).ToDictionary(i => i.Key, i => i.Value);
            }
            // Returns to the background thread to sort by value, highest first. The enumeration
            // order of this rebuilt dictionary is the display order in drawSearchResults and the
            // 30-entry window the sort methods use.
            yield return Ninja.JumpBack;
            results = results.OrderByDescending(gkp => Player.GetValue(gkp.Key, false, Game.instance.CurrentDate)).ToDictionary(i => i.Key, i => i.Value);
            yield return null;
        }


        static Dictionary<int, PlayerData> attributesSearch(Dictionary<int, PlayerData> resultsIn)
        {
            return resultsIn;
        }

        /// <summary>
        /// Switches to the results view and builds up to 30 rows from results in enumeration order.
        /// The header buttons are wired each call to sort the dictionary passed in. Children before
        /// index 2 of the panel are kept, and the rest are rows from an earlier draw that get
        /// destroyed.
        /// </summary>
        static void drawSearchResults(Dictionary<int, PlayerData> results)
        {
            Game game = Game.instance;
            GameObject gameCanvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
            GameObject container = searchScreen.transform.Find("Container").gameObject;
            GameObject searchResults = searchScreen.transform.Find("SearchResults").gameObject;
            GameObject ScrollView = searchResults.transform.Find("ResultsContainer/ScrollView/Panel").gameObject;
            GameObject playerRowHeader = searchResults.transform.Find("Header").gameObject;
            GameObject playerRow = ScrollView.transform.Find("PlayerRow").gameObject;
            GameObject noResultsRow = ScrollView.transform.Find("NoPlayersRow").gameObject;
            searchScreen.transform.Find("SearchBtn").gameObject.SetActive(false);
            searchScreen.transform.Find("BackSearchBtn").gameObject.SetActive(true);
            //Add headers with sort buttons
            playerRowHeader.transform.Find("PlayerPos/Text").GetComponent<Text>().text = Translation.GetText("Squad-Position");
            playerRowHeader.transform.Find("PlayerName/Text").GetComponent<Text>().text = Translation.GetText("Squad-Name"); ;
            playerRowHeader.transform.Find("PlayerClub/Text").GetComponent<Text>().text = Translation.GetText("Squad-Club"); ;
            playerRowHeader.transform.Find("PlayerAge/Text").GetComponent<Text>().text = Translation.GetText("Squad-Age");
            playerRowHeader.transform.Find("PlayerNation/Text").GetComponent<Text>().text = Translation.GetText("Squad-Nat"); ;
            playerRowHeader.transform.Find("PlayerValue/Text").GetComponent<Text>().text = Translation.GetText("Squad-Value");
            noResultsRow.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("gn-No-Results");
            // The listeners are cleared before new ones are added, so each draw leaves one sort
            // handler per header, bound to the current results.
            playerRowHeader.transform.Find("PlayerPos").GetComponent<Button>().onClick.RemoveAllListeners();
            playerRowHeader.transform.Find("PlayerName").GetComponent<Button>().onClick.RemoveAllListeners();
            playerRowHeader.transform.Find("PlayerClub").GetComponent<Button>().onClick.RemoveAllListeners();
            playerRowHeader.transform.Find("PlayerValue").GetComponent<Button>().onClick.RemoveAllListeners();
            playerRowHeader.transform.Find("PlayerAge").GetComponent<Button>().onClick.RemoveAllListeners();
            playerRowHeader.transform.Find("PlayerNation").GetComponent<Button>().onClick.RemoveAllListeners();

            playerRowHeader.transform.Find("PlayerPos").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                sortListByInt("Pos", results);
            });
            playerRowHeader.transform.Find("PlayerName").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                sortListByString("PlayerName", results);
            });
            playerRowHeader.transform.Find("PlayerClub").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                sortListByString("ClubName", results);
            });
            playerRowHeader.transform.Find("PlayerValue").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                sortListByInt("Value", results);
            });
            playerRowHeader.transform.Find("PlayerAge").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                sortListByInt("Age", results);
            });
            playerRowHeader.transform.Find("PlayerNation").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                sortListByInt("Nat", results);
            });
            // childCount is read before any new row is added, so only rows from the earlier draw
            // are destroyed.
            int curLandscape = ScrollView.transform.childCount;
            for (int i = 2; i < curLandscape; i++)
            {
                GameObject fix = ScrollView.transform.GetChild(i).gameObject;
                Destroy(fix);
            }
            container.SetActive(false);
            searchResults.SetActive(true);
            // At most 30 rows are drawn; for example, 12 results give 12 rows, and 0 results show
            // the no-results row.
            int resultsDrawn = 30;
            int maxResult = results.Count;
            if (resultsDrawn > maxResult)
                resultsDrawn = maxResult;
            int drawn = 0;
            if (resultsDrawn > 0)
            {
                noResultsRow.SetActive(false);
                foreach (KeyValuePair<int, PlayerData> kvp in results)
                {
                    // Once the cap is reached, the remaining entries are passed over without
                    // drawing.
                    if (resultsDrawn <= drawn)
                        continue;
                    PlayerData player = kvp.Value;
                    int playerID = kvp.Key;
                    int isMatch = 0;
                    // A player whose displayed name parses as an integer is skipped and not
                    // counted. Fewer than 30 rows may then appear, and if every candidate is
                    // skipped the no-results row is shown.
                    if (Int32.TryParse(Player.GetName(playerID, false), out isMatch)) continue;
                    GameObject landscape = Instantiate(playerRow);
                    landscape.transform.SetParent(ScrollView.transform);
                    landscape.transform.localScale = playerRow.transform.localScale;
                    landscape.SetActive(true);

                    Color colour = Player.GetPositionColour(playerID);
                    // Each row is named after the player so the sort methods can find it by name.
                    landscape.name = Player.GetName(playerID, false);
                    landscape.transform.Find("POSImage").GetComponent<Image>().color = colour;
                    landscape.transform.Find("PlayerPos").GetComponent<Text>().color = colour;
                    landscape.transform.Find("PlayerPos").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
                    landscape.transform.Find("PlayerClub").GetComponent<Text>().text = Club.GetName(Player.GetClubID(playerID));
                    landscape.transform.Find("PlayerName").GetComponent<Text>().text = Player.GetName(playerID, false); ;
                    landscape.transform.Find("PlayerAge").GetComponent<Text>().text = Player.GetAge(playerID).ToString(); ;
                    landscape.transform.Find("PlayerNation").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(PlayerData.GetCountryDataID(playerID)));
                    // The displayed value is looked up at DateTime.MinValue, while the filters in
                    // getResults use the current game date.
                    landscape.transform.Find("PlayerValue").GetComponent<Text>().text = Helpers.GetValueText((int)Player.GetValue(playerID, false, DateTime.MinValue), true);
                    // playerID is declared inside the loop, so each row's handler captures its own
                    // player.
                    landscape.GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        UI.GetInstance().ShowPlayerPage(playerID);
                    });
                    drawn++;
                }
                if (drawn == 0)
                {
                    noResultsRow.SetActive(true);
                }
            }
            else
            {
                noResultsRow.SetActive(true);
            }
        }
        
        /// <summary>
        /// Sorts the first 30 entries of results by player name or club name and moves the rows to
        /// match. multiplyer is flipped before the sort: it starts at 1, so the first click on any
        /// column makes it -1 and sorts descending, and the next click sorts ascending. Rows are
        /// found by player name and placed from sibling index 2, after the kept children. Any other
        /// column name adds nothing, so the order stays as it is.
        /// </summary>
        public static void sortListByString(string ColumnName, Dictionary<int,PlayerData> results)
        {
            Game game = Game.instance;
            GameObject gameCanvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
            GameObject container = searchScreen.transform.Find("Container").gameObject;
            GameObject searchResults = searchScreen.transform.Find("SearchResults").gameObject;
            GameObject ScrollView = searchResults.transform.Find("ResultsContainer/ScrollView/Panel").gameObject;
            Dictionary<int, string> temp = new Dictionary<int, string>();
            int i = 0;
            foreach (KeyValuePair<int, PlayerData> kvp in results)
            {
                //Restrict this as you cant see the screen anyway
                if (i < 30)
                {
                    int playerID = kvp.Key;
                    if (ColumnName == "PlayerName")
                    {
                        temp.Add(playerID, Player.GetName(playerID, false));
                    }
                    else if (ColumnName == "ClubName")
                    {
                        temp.Add(playerID, Club.GetName(Player.GetClubID(playerID)));
                    }
                    i++;
                }
                else
                    continue;
            }
            List<KeyValuePair<int, string>> list = temp.ToList();
            multiplyer *= -1;
            list.Sort((x, y) => multiplyer * x.Value.CompareTo(y.Value));
            for (int j=0; j < list.Count; j++)
            {
                int playerID = list[j].Key;
                string playerName = Player.GetName(playerID, false);
                ScrollView.transform.Find(playerName).SetSiblingIndex(j + 2);
            }
        }

        /// <summary>
        /// Same approach for numeric columns: position value, value on the current date, age,
        /// country data ID, or "PlayerRating" using groupedAttrs[0]. Example: ages 24, 19 and 31,
        /// with multiplyer turning to -1, give 31, 24, 19. The display lookups run after sorting,
        /// and the rows go from sibling index 2 on.
        /// </summary>
        protected static void sortListByInt(string ColumnName, Dictionary<int, PlayerData> results)
        {
            Dictionary<int, int> temp = new Dictionary<int, int>();
            int i = 0;
            foreach (KeyValuePair<int, PlayerData> kvp in results)
            {
                //Restrict this as you cant see the screen anyway
                if (i < 30)
                {
                    int playerID = kvp.Key;
                    PlayerAttributes attributes = Attributes.GetAttributesForDisplay(playerID, null);
                    int rat = 0;
                    int def = 0;
                    int attack = 0;
                    if (attributes.isKeeper)
                    {
                        rat = attributes.groupedAttrs[0];
                        def = attributes.groupedAttrs[2];
                        attack = attributes.groupedAttrs[1];
                    }
                    else
                    {
                        rat = attributes.groupedAttrs[0];
                        def = attributes.groupedAttrs[2];
                        attack = attributes.groupedAttrs[1];
                    }
                    if (ColumnName == "Pos")
                    {
                        temp.Add(playerID, Player.GetPosition(playerID));
                    }
                    else if (ColumnName == "Value")
                    {
                        temp.Add(playerID, (int)Player.GetValue(playerID, false, Game.instance.CurrentDate));
                    }
                    else if (ColumnName == "Age")
                    {
                        temp.Add(playerID, (int)Player.GetAge(playerID));
                    }
                    else if (ColumnName == "Nat")
                    {
                        temp.Add(playerID, (int)PlayerData.GetCountryDataID(playerID));
                    }
                    else if (ColumnName == "PlayerRating")
                    {
                        temp.Add(playerID, rat);
                    }
                    i++;
                }
                else
                    continue;
            }
            List<KeyValuePair<int, int>> list = temp.ToList();
            multiplyer *= -1;
            list.Sort((x, y) => multiplyer * x.Value.CompareTo(y.Value));
            Game game = Game.instance;
            GameObject gameCanvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
            GameObject container = searchScreen.transform.Find("Container").gameObject;
            GameObject searchResults = searchScreen.transform.Find("SearchResults").gameObject;
            GameObject ScrollView = searchResults.transform.Find("ResultsContainer/ScrollView/Panel").gameObject;
            for (int j = 0; j < list.Count; j++)
            {
                int playerID = list[j].Key;
                string playerName = Player.GetName(playerID, false);
                ScrollView.transform.Find(playerName).SetSiblingIndex(j + 2);
            }
        }

        /// <summary>
        /// Restores every filter field to its initial value and zeros all selectedAmount slots, so
        /// the sum is 0. It also empties the name field, sets each label to the translated "any",
        /// disables the league button and shows the filter panel instead of the results.
        /// </summary>
        public static void resetSearch()
        {
            Game game = Game.instance;
            GameObject gameCanvas = UI.GetInstance().gameCanvas;
            GameObject searchScreen = gameCanvas.transform.Find("searchScreen").gameObject;
            searchScreen.transform.Find("SearchResults/TitlePanel/Text").GetComponent<Text>().text = Translation.GetText("player-search");
            GameObject container = searchScreen.transform.Find("Container").gameObject;
            GameObject panelLeft = container.transform.Find("Panel/PanelLeft").gameObject;
            GameObject panelRight = container.transform.Find("Panel/PanelRight").gameObject;
            GameObject searchResults = searchScreen.transform.Find("SearchResults").gameObject;
            container.transform.Find("Panel/PanelRight/LeagueSearch/Button").GetComponent<Button>().interactable = false;
            searchScreen.transform.Find("SearchBtn").gameObject.SetActive(true);
            searchScreen.transform.Find("BackSearchBtn").gameObject.SetActive(false);
            GameObject PlayerNameSearch = searchScreen.transform.Find("Container/InputField").gameObject;
            selectedPositions = new List<int>() { };
            roleID = 0;
            natID = 0;
            countryID = 0;
            leagueID = 0;
            clubID = 0;
            minRating = 61;
            maxRating = 99;
            maxContractMonths = 24;
            minAge = 15;
            maxAge = 35;
            minVal = 0;
            maxVal = 99999;
            transferStatus = 0;
            Array.Clear(selectedAmount, 0, selectedAmount.Length);
            PlayerNameSearch.GetComponent<InputField>().text = string.Empty;
            panelLeft.transform.Find("PositionSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
            panelRight.transform.Find("RoleSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
            panelLeft.transform.Find("NationalitySearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
            panelRight.transform.Find("CountrySearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
            panelRight.transform.Find("LeagueSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
            panelRight.transform.Find("ClubSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
            panelRight.transform.Find("RatingSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
            panelLeft.transform.Find("AgeSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
            panelRight.transform.Find("ValueSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
            panelLeft.transform.Find("TransferStatusSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
            panelRight.transform.Find("ContractLengthSearch/Button/Text").GetComponent<Text>().text = Translation.GetText("any");
            container.SetActive(true);
            searchResults.SetActive(false);
        }

        /// <summary>
        /// Shows the players on the transfer list without using the search filters. resetSearch
        /// runs first to clear the filter state, then drawSearchResults switches to the results
        /// view. This runs synchronously and the list is not sorted by value, so the first 30
        /// entries in table order are drawn.
        /// </summary>
        public void drawTransferList()
        {
            resetSearch();
            Dictionary<int, PlayerData> playerData = Game.instance.g_PlayerData;
            Dictionary<int, PlayerData> temp = new Dictionary<int, PlayerData>();
            temp = playerData.Where(kvp => PlayerData.PlayerExists(kvp.Key)).ToDictionary(i => i.Key, i => i.Value);
            temp = temp.Where(kvp => Transfers.IsPlayerOnTransferList(kvp.Key, true)).ToDictionary(i => i.Key, i => i.Value);
            drawSearchResults(temp);

        }
        /// <summary>
        /// Same as drawTransferList, but keeps the players on the loan list.
        /// </summary>
        public void drawLoanList()
        {
            resetSearch();
            Dictionary<int, PlayerData> playerData = Game.instance.g_PlayerData;
            Dictionary<int, PlayerData> temp = new Dictionary<int, PlayerData>();
            temp = playerData.Where(kvp => PlayerData.PlayerExists(kvp.Key)).ToDictionary(i => i.Key, i => i.Value);
            temp = temp.Where(kvp => Transfers.isPlayerOnLoanList(kvp.Key)).ToDictionary(i => i.Key, i => i.Value);
            drawSearchResults(temp);
        }

        /// <summary>
        /// Returns true when pos equals one of the comma-separated pieces of the player's full
        /// position string, but only when that string differs from the primary-only string. A
        /// player whose full string equals the primary string therefore returns false, even if pos
        /// matches it.
        /// </summary>
        public bool checkPositions(int playerID, string pos)
        {
            string position = Helpers.GetPlayerPositionString(Player.GetPosition(playerID));
            if (position != Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true)))
            {
                string[] secondaryPositions = position.Split(',');
                foreach (string p in secondaryPositions)
                {
                    if (p == pos)
                        return true;
                }
            }
            return false;
        }


    }
}
