using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	public partial class ModalController : MonoBehaviour
	{
		/// <summary>
		/// A list pop-up of buttons: BottomPanel/ScrollView/Content holds the hidden "Btn" template
		/// that callers clone once per choice, BottomPanel/OkButton closes it. Null while another
		/// modal is opening.
		/// </summary>
		public GameObject ShowCustomDropdownGridModal(string title)
		{
			GameObject gridModal = null;

			if (Game.isDesktop)
			{
				gridModal = Resources.Load<GameObject>("Modals/" + "CustomDropdownGridModal_Desktop");
			}
			else
			{
				gridModal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref gridModal, "CustomDropdownGridModal", "Modals");
			}

			GameObject modal = DisplayModal(gridModal, title);
			if (modal == null)
				return null;

			modal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject.SetActive(false);

			Button okButton = modal.transform.Find("BottomPanel/OkButton").GetComponent<Button>();
			okButton.onClick.RemoveAllListeners();
			okButton.onClick.AddListener(() =>
			{
				CloseModal();
			});

			return modal;
		}

		/// <summary>
		/// Multi-select of positions for the player search. Each button toggles its position, "Any"
		/// clears them; the OK button closes.
		/// </summary>
		public void ShowPlayerPosModal()
		{
			GameObject modal = ShowCustomDropdownGridModal(Translation.GetText("position"));
			if (modal == null)
				return;

			playerPosModal = modal;

			Transform content = modal.transform.Find("BottomPanel/ScrollView/Content");
			GameObject btn = content.Find("Btn").gameObject;
			int[] positions = Constants.GetAllPlayerPositions();

			// ClubSearchScreen finds "AnyBtn" by name and the position buttons from child 2 on, in
			// GetAllPlayerPositions order, so the template stays child 0 and "Any" is child 1.
			btn.transform.SetSiblingIndex(0);
			GameObject anyBtn = AddDropdownGridButton(btn, Translation.GetText("any"));
			anyBtn.name = "AnyBtn";
			anyBtn.transform.SetSiblingIndex(1);
			anyBtn.GetComponent<Image>().color = Helpers.HexToColour(ClubSearchScreen.selectedPositions.Count == 0 ? ClubSearchScreen.selectedColour : ClubSearchScreen.unselectedColour);
			anyBtn.GetComponent<Button>().onClick.AddListener(() =>
			{
				ClubSearchScreen.SetPositionToSearch(-1, anyBtn);
			});

			for (int i = 0; i < positions.Length; i++)
			{
				int position = positions[i];
				GameObject posBtn = AddDropdownGridButton(btn, Helpers.GetPlayerPositionString(position));
				posBtn.transform.SetSiblingIndex(i + 2);
				posBtn.GetComponent<Image>().color = Helpers.HexToColour(ClubSearchScreen.selectedPositions.Contains(position) ? ClubSearchScreen.selectedColour : ClubSearchScreen.unselectedColour);
				posBtn.GetComponent<Button>().onClick.AddListener(() =>
				{
					ClubSearchScreen.SetPositionToSearch(position, posBtn);
				});
			}
		}

		/// <summary>
		/// Single choice of a playing role for the player search; "Any" clears the filter.
		/// </summary>
		public void ShowPlayerRolesModal()
		{
			GameObject modal = ShowCustomDropdownGridModal(Translation.GetText("tactice-roles"));
			if (modal == null)
				return;

			modal.transform.Find("BottomPanel/OkButton").gameObject.SetActive(false);
			GameObject btn = modal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;

			GameObject anyBtn = AddDropdownGridButton(btn, Translation.GetText("any"));
			anyBtn.GetComponent<Button>().onClick.AddListener(() =>
			{
				ClubSearchScreen.SetRoleToSearch(0, Translation.GetText("any"));
				ClubSearchScreen.selectedAmount[1] = 0;
				CloseModal();
			});

			foreach (Tactics.PlayerRoles role in Enum.GetValues(typeof(Tactics.PlayerRoles)))
			{
				Tactics.PlayerRoles selectedRole = role;
				string roleName = Tactics.GetRoleName(selectedRole);
				GameObject roleBtn = AddDropdownGridButton(btn, roleName);
				roleBtn.GetComponent<Button>().onClick.AddListener(() =>
				{
					ClubSearchScreen.SetRoleToSearch((int)selectedRole, roleName);
					CloseModal();
				});
			}
		}

		/// <summary>
		/// Single choice of a nationality for the player search, by name; "Any" clears the filter.
		/// </summary>
		public void ShowPlayerNatModal()
		{
			GameObject modal = ShowCustomDropdownGridModal(Translation.GetText("nationality"));
			if (modal == null)
				return;

			modal.transform.Find("BottomPanel/OkButton").gameObject.SetActive(false);
			GameObject btn = modal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;

			GameObject anyBtn = AddDropdownGridButton(btn, Translation.GetText("any"));
			anyBtn.GetComponent<Button>().onClick.AddListener(() =>
			{
				ClubSearchScreen.SetNatToSearch(0, Translation.GetText("any"));
				ClubSearchScreen.selectedAmount[2] = 0;
				CloseModal();
			});

			// Ids below 4 are the unknown-country entries (XX, XE ...), left out as in the world search.
			List<int> countryIDs = Game.instance.g_CountryData.Keys.Where(id => id >= 4).OrderBy(id => CountryData.GetName(id)).ToList();
			foreach (int countryID in countryIDs)
			{
				int associd = countryID;
				string countryName = CountryData.GetName(associd);
				GameObject countryBtn = AddDropdownGridButton(btn, countryName);
				countryBtn.GetComponent<Button>().onClick.AddListener(() =>
				{
					ClubSearchScreen.SetNatToSearch(associd, countryName);
					CloseModal();
				});
			}
		}

		/// <summary>
		/// The country filter of the player search: the continents that have countries to scout.
		/// Picking one lists its countries in the world search (SelectContinent), where a country's
		/// league is picked.
		/// </summary>
		public void ShowCountryModal()
		{
			GameObject modal = ShowCustomDropdownGridModal(Translation.GetText("country"));
			if (modal == null)
				return;

			modal.transform.Find("BottomPanel/OkButton").gameObject.SetActive(false);
			GameObject btn = modal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;

			foreach (int continentID in Game.instance.GetAllContinents())
			{
				int continent = continentID;
				if (!Game.instance.g_CountryData.Values.Any(country => country.Continent == continent && country.Popular))
					continue;

				GameObject continentBtn = AddDropdownGridButton(btn, Translation.GetText("continent-" + continent));
				continentBtn.name = "Continent" + continent;
				continentBtn.GetComponent<Button>().onClick.AddListener(() =>
				{
					CloseModal();
					SelectContinent(continent, continent);
				});
			}
		}

		/// <summary>
		/// Single choice among the chosen country's leagues; picking one lists its clubs for the
		/// club choice.
		/// </summary>
		public void ShowLeaguesModal(Dictionary<int, LeagueData> leagues)
		{
			GameObject modal = ShowCustomDropdownGridModal(Translation.GetText("league"));
			if (modal == null)
				return;

			modal.transform.Find("BottomPanel/OkButton").gameObject.SetActive(false);
			GameObject btn = modal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;

			foreach (LeagueData leagueData in leagues.Values)
			{
				LeagueData league = leagueData;
				GameObject leagueBtn = AddDropdownGridButton(btn, league.Name);
				leagueBtn.GetComponent<Button>().onClick.AddListener(() =>
				{
					CloseModal();
					ClubSearchScreen.SetLeagueIdToSearch(league.LeagueID, league.Name);
					ClubSearchScreen.PopulateClubs(league);
				});
			}
		}

		/// <summary>
		/// Single choice among the chosen league's clubs, by name; "Any" clears the filter.
		/// </summary>
		public void ShowClubsModal(Dictionary<int, Club> clubs)
		{
			GameObject modal = ShowCustomDropdownGridModal(Translation.GetText("Squad-Club"));
			if (modal == null)
				return;

			modal.transform.Find("BottomPanel/OkButton").gameObject.SetActive(false);
			GameObject btn = modal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;

			GameObject anyBtn = AddDropdownGridButton(btn, Translation.GetText("any"));
			anyBtn.GetComponent<Button>().onClick.AddListener(() =>
			{
				ClubSearchScreen.SetClubIdToSearch(0, Translation.GetText("any"));
				ClubSearchScreen.selectedAmount[5] = 0;
				CloseModal();
			});

			List<int> clubIDs = clubs.Keys.OrderBy(id => Club.GetName((short)id)).ToList();
			foreach (int id in clubIDs)
			{
				int clubID = id;
				string clubName = Club.GetName((short)clubID);
				GameObject clubBtn = AddDropdownGridButton(btn, clubName);
				clubBtn.GetComponent<Button>().onClick.AddListener(() =>
				{
					ClubSearchScreen.SetClubIdToSearch(clubID, clubName);
					CloseModal();
				});
			}
		}

		/// <summary>
		/// Rating range for the player search (1-99).
		/// </summary>
		public void ShowPlayerRatingModal(int minRating, int maxRating)
		{
			ShowSearchRangeModal("PlayerRatingModal", Translation.GetText("Squad-Rating"), 1, 99, minRating, maxRating, -1, (min, max) =>
			{
				ClubSearchScreen.SetRatingToSearch(min, max);
			});
		}

		/// <summary>
		/// Age range for the player search (15-35, where 35 stands for 35 and over).
		/// </summary>
		public void ShowPlayerAgeModal(int minAge, int maxAge)
		{
			ShowSearchRangeModal("PlayerAgeModal", Translation.GetText("Squad-Age"), 15, 35, minAge, maxAge, 35, (min, max) =>
			{
				ClubSearchScreen.SetAgeToSearch(min, max);
			});
		}

		/// <summary>
		/// Single choice of the longest contract left for the player search. The argument (the
		/// caller passes the value filter's minimum) does not change the list.
		/// </summary>
		public void ShowContractLengthSearchModal(int minVal)
		{
			GameObject modal = ShowCustomDropdownGridModal(Translation.GetText("contract-expiry"));
			if (modal == null)
				return;

			modal.transform.Find("BottomPanel/OkButton").gameObject.SetActive(false);
			GameObject btn = modal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;

			foreach (Constants.SearchEnquiry enquiry in Enum.GetValues(typeof(Constants.SearchEnquiry)))
			{
				Constants.SearchEnquiry searchReq = enquiry;
				GameObject enquiryBtn = AddDropdownGridButton(btn, Translation.GetContractSearchEnquiryString(searchReq));
				enquiryBtn.GetComponent<Button>().onClick.AddListener(() =>
				{
					ClubSearchScreen.SetContractLengthToSearch(searchReq);
					CloseModal();
				});
			}
		}

		/// <summary>
		/// Offers the manager jobs at up to three better clubs of the played countries whose average
		/// rating the manager's reputation reaches. A club makes an offer at most once a year (game
		/// time). Accepting asks for confirmation and then moves the manager (Game.TakeJobOffer);
		/// closing the pop-up declines.
		/// </summary>
		public void showJobOffersModal()
		{
			Game game = Game.instance;
			short currentClubID = Game.GetCurrentUserClubID();
			int currentRating = Club.GetAverageRating(currentClubID);
			var managerRep = game.ManagedProfile.CalculateCurrentClubManagerRep();

			List<short> offers = new List<short>();
			foreach (short clubID in game.g_ClubData.Keys)
			{
				if (clubID == currentClubID || !game.ChosenCountries.Contains(Club.GetAssociationID(clubID)))
					continue;

				int rating = Club.GetAverageRating(clubID);
				if (rating <= currentRating || rating > managerRep)
					continue;

				DateTime offered;
				if (prevJobOffers.TryGetValue(clubID, out offered) && (game.CurrentDate - offered).TotalDays < 365)
					continue;

				offers.Add(clubID);
			}

			offers = offers.OrderByDescending(id => Club.GetAverageRating(id)).Take(3).ToList();
			if (offers.Count == 0)
				return;

			GameObject modal = ShowCustomDropdownGridModal(Translation.GetText("job-offers"));
			if (modal == null)
				return;

			GameObject btn = modal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;
			foreach (short offerClubID in offers)
			{
				short newClubID = offerClubID;
				prevJobOffers[newClubID] = game.CurrentDate;

				string clubName = Club.GetName(newClubID);
				GameObject offerBtn = AddDropdownGridButton(btn, clubName + " (" + Club.GetAverageRating(newClubID) + ")");
				offerBtn.GetComponent<Button>().onClick.AddListener(() =>
				{
					ShowConfirmModal(Translation.GetText("confirm"), clubName, () =>
					{
						// TakeJobOffer closes every modal.
						game.TakeJobOffer(newClubID, currentClubID);
					}, Translation.GetText("confirm"));
				});
			}
		}

		/// <summary>
		/// World search: lists the leagues of the picked country (top division first) under the
		/// modal's league heading. Picking a league closes the modal and sets the player search's
		/// country and league, on the search screen.
		/// </summary>
		public void SelectCountry(int countryID, GameObject modal)
		{
			Transform leagueContainer = modal.transform.Find("BottomPanel/LeagueContainer/Content");
			Transform leagueContent = leagueContainer.Find("LeagueContent");
			GameObject leagueRow = leagueContent.Find("LeagueRow").gameObject;
			GameObject noLeagues = leagueContent.Find("NoLeagues").gameObject;

			string countryName = CountryData.GetName(countryID);
			leagueContainer.Find("LeagueHeading/Title").GetComponent<Text>().text = countryName;

			// The template and the empty-list line stay; the last country's leagues go.
			foreach (Transform child in leagueContent)
			{
				if (child.gameObject != leagueRow && child.gameObject != noLeagues)
				{
					child.gameObject.SetActive(false);
					Destroy(child.gameObject);
				}
			}

			List<LeagueData> leagues = Game.instance.g_LeagueData.Values
				.Where(league => league.AssociationID == countryID)
				.OrderBy(league => league.Division)
				.ToList();
			noLeagues.SetActive(leagues.Count == 0);
			noLeagues.GetComponent<Text>().text = Translation.GetText("gn-No-Results");

			foreach (LeagueData leagueData in leagues)
			{
				LeagueData league = leagueData;
				GameObject entry = Instantiate(leagueRow, leagueContent, false);
				entry.transform.localScale = leagueRow.transform.localScale;
				entry.name = "League " + league.LeagueID;
				entry.transform.Find("RowContent/Name").GetComponent<Text>().text = league.Name;
				Image badge = entry.transform.Find("RowContent/Image").GetComponent<Image>();
				if (string.IsNullOrEmpty(league.PhotoFilename))
					Game.instance.LoadDefaultImage("https://images.soccer-game.example/images/logos/leagues/", badge);
				else
					StartCoroutine(Game.instance.LoadImage(Helpers.GetLeagueImageUrl(league.PhotoFilename), league.PhotoFilename, badge, Game.instance.cachedLeagueImages, "SM2018_league_image_cache", "https://images.soccer-game.example/images/logos/leagues/"));

				entry.GetComponent<Button>().onClick.AddListener(() =>
				{
					CloseModal();
					// Opening the search screen resets its filters, so it is opened first.
					if (UI.GetInstance().g_currentscreen != (int)UI.SCREEN.SEARCH)
						UI.GetInstance().ChangeScreen((int)UI.SCREEN.SEARCH, null);
					ClubSearchScreen.SetCountryToSearch(countryID, countryName);
					ClubSearchScreen.PopulateLeagues(countryID);
					ClubSearchScreen.SetLeagueIdToSearch(league.LeagueID, league.Name);
					ClubSearchScreen.PopulateClubs(league);
				});
				entry.SetActive(true);
			}
		}

		/// <summary>
		/// A clone of the grid's hidden template, active, with its label set; listeners are the
		/// caller's.
		/// </summary>
		private GameObject AddDropdownGridButton(GameObject template, string text)
		{
			GameObject newBtn = Instantiate<GameObject>(template, template.transform.parent, false);
			newBtn.transform.Find("Text").GetComponent<Text>().text = text;
			newBtn.SetActive(true);
			return newBtn;
		}

		/// <summary>
		/// Two sliders (min, max) over rangeMin..rangeMax that keep min &lt;= max, and a confirm
		/// button that hands the pair on and closes. openTop, when in range, is shown with a "+".
		/// </summary>
		private void ShowSearchRangeModal(string prefabName, string title, int rangeMin, int rangeMax, int minVal, int maxVal, int openTop, Action<int, int> confirm)
		{
			GameObject rangeModal = null;

			if (Game.isDesktop)
			{
				rangeModal = Resources.Load<GameObject>("Modals/" + prefabName + "_Desktop");
			}
			else
			{
				rangeModal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref rangeModal, prefabName, "Modals");
			}

			GameObject modal = DisplayModal(rangeModal, title);
			if (modal == null)
				return;

			Button confirmBtn = modal.transform.Find("BottomPanel/Content/ConfirmBtn").GetComponent<Button>();
			Slider minSlider = modal.transform.Find("BottomPanel/Content/MinValueSlider").GetComponent<Slider>();
			Slider maxSlider = modal.transform.Find("BottomPanel/Content/MaxValueSlider").GetComponent<Slider>();
			Text minText = modal.transform.Find("BottomPanel/Content/MinValueText").GetComponent<Text>();
			Text maxText = modal.transform.Find("BottomPanel/Content/MaxValueText").GetComponent<Text>();

			modal.transform.Find("BottomPanel/Content/MinValueTitle").GetComponent<Text>().text = Translation.GetText("min") + " " + title;
			modal.transform.Find("BottomPanel/Content/MaxValueTitle").GetComponent<Text>().text = Translation.GetText("max") + " " + title;
			confirmBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("confirm");

			minSlider.minValue = rangeMin;
			minSlider.maxValue = rangeMax;
			maxSlider.minValue = rangeMin;
			maxSlider.maxValue = rangeMax;
			minSlider.value = Mathf.Clamp(minVal, rangeMin, rangeMax);
			maxSlider.value = Mathf.Clamp(Math.Max(minVal, maxVal), rangeMin, rangeMax);
			minText.text = RangeLabel(minSlider.value, openTop);
			maxText.text = RangeLabel(maxSlider.value, openTop);

			minSlider.onValueChanged.AddListener((float a) =>
			{
				if (minSlider.value > maxSlider.value)
				{
					maxSlider.value = minSlider.value;
				}
				minText.text = RangeLabel(minSlider.value, openTop);
			});

			maxSlider.onValueChanged.AddListener((float a) =>
			{
				if (maxSlider.value < minSlider.value)
				{
					minSlider.value = maxSlider.value;
				}
				maxText.text = RangeLabel(maxSlider.value, openTop);
			});

			confirmBtn.onClick.RemoveAllListeners();
			confirmBtn.onClick.AddListener(() =>
			{
				confirm(Mathf.RoundToInt(minSlider.value), Mathf.RoundToInt(maxSlider.value));
				CloseModal();
			});
		}

		private static string RangeLabel(float value, int openTop)
		{
			int rounded = Mathf.RoundToInt(value);
			return rounded == openTop ? rounded + "+" : rounded.ToString();
		}
	}
}
