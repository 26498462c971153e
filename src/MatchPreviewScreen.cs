using UnityEngine;
using UnityEngine.UI;


namespace cyberio
{
	public class MatchPreviewScreen : MonoBehaviour
	{
		int[] homeLineup, awayLineup;
		short homeClubId, awayClubId;
		byte homeFormationID, awayFormationID;
		FixtureKitHelper fixtureKitHelper;
		bool ShowAd = true;

		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{


		}

		/// <summary>
		/// Fills screen 34 from the two teams in g_tm[0] (home) and g_tm[1] (away) and the next
		/// fixture. On desktop only the display is refreshed: no button handlers, speed or
		/// highlight preferences, or translated button texts are set.
		/// </summary>
		public void DrawMatchPreview()
		{
			if (!Game.isDesktop)
			{
				GameObject screen = UI.screens[34];

				//call SimGame when pressing play button
				Button playMatchBtn = screen.transform.Find("TopPanel/PlayMatch").GetComponent<Button>();

				//call SimGame when pressing play button
				Button skipMatchBtn = screen.transform.Find("MiddlePanel/SkipMatch").GetComponent<Button>();
				
				string currentLocale = Helpers.GetLocale ();
				
				//Draw the Team Panels
				homeLineup = Game.instance.g_tm [0].lineup;
				awayLineup = Game.instance.g_tm [1].lineup;

				//get the club ids
				homeClubId = Game.instance.g_tm [0].clubid;
				awayClubId = Game.instance.g_tm [1].clubid;

				//get url for the team logos
				string homeLogoUrl = Game.instance.g_ClubData [homeClubId].LogoFilename;
				string awayLogoUrl = Game.instance.g_ClubData [awayClubId].LogoFilename;

				//create kits for fixture
				fixtureKitHelper = new FixtureKitHelper ();
				fixtureKitHelper.SetFixtureKits (
					Game.instance.g_ClubData [homeClubId].HomeColour1,
					Game.instance.g_ClubData [homeClubId].HomeColour2,
					Game.instance.g_ClubData [awayClubId].HomeColour1,
					Game.instance.g_ClubData [awayClubId].HomeColour2,
					Game.instance.g_ClubData [awayClubId].AwayColour1,
					Game.instance.g_ClubData [awayClubId].AwayColour2);

				//Set default match speed to the last used match speed, else set to second setting as we no longer have "long" playing time
				if (PlayerPrefs.HasKey ("MatchSpeed") && PlayerPrefs.GetInt ("MatchSpeed") != 5) {
					PlayerPrefs.SetInt ("LastMatchSpeed", PlayerPrefs.GetInt ("MatchSpeed"));
				} else {
					PlayerPrefs.SetInt ("LastMatchSpeed", 3);
				}

				//Set default highlights to the last used match highlights setting, else set to 2 which matches the default assigned
				if (PlayerPrefs.HasKey ("HighlightMode_1.0.5") && PlayerPrefs.GetInt ("HighlightMode_1.0.5") != 5) {
					PlayerPrefs.SetInt ("LastHighlightMode_1.0.5", PlayerPrefs.GetInt ("HighlightMode_1.0.5"));
				} else {
					PlayerPrefs.SetInt ("LastHighlightMode_1.0.5", 2);
				}

				// The listeners of earlier draws are removed first, so one tap plays one match.
				playMatchBtn.onClick.RemoveAllListeners ();
				playMatchBtn.onClick.AddListener (delegate { 
					//Set match speed and match highlights to the last value selected by the player
					if(PlayerPrefs.HasKey ("LastMatchSpeed"))
					{
						PlayerPrefs.SetInt ("MatchSpeed", PlayerPrefs.GetInt ("LastMatchSpeed"));
					}
					
					if(PlayerPrefs.HasKey ("LastHighlightMode_1.0.5"))
					{
						PlayerPrefs.SetInt ("HighlightMode_1.0.5", PlayerPrefs.GetInt ("LastHighlightMode_1.0.5"));
					}

					Game.instance.SkipMatch = false; 
					
					ShowMatchOrAd(playMatchBtn);
				} );

				skipMatchBtn.onClick.RemoveAllListeners ();
				skipMatchBtn.onClick.AddListener (delegate { 
					//Set match speed and match highlights to skip settings
					PlayerPrefs.SetInt ("MatchSpeed", 5);
					PlayerPrefs.SetInt ("HighlightMode_1.0.5", 5); 
					Game.instance.SkipMatch = true;
					// Quick-play continues through the play button's handler path, so
					// ContinueButtonClick receives the play button in both cases.
					ShowMatchOrAd(playMatchBtn);
				} );
						
				StartCoroutine (Game.instance.LoadImage (Helpers.GetClubImageUrl (homeLogoUrl), homeLogoUrl, screen.transform.Find ("TopPanel/HomeTeamImage/Image").GetComponent<Image> (), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logo-cdn.example/images/logos/clubs/"));
				StartCoroutine (Game.instance.LoadImage	(Helpers.GetClubImageUrl (awayLogoUrl), awayLogoUrl, screen.transform.Find ("TopPanel/AwayTeamImage/Image").GetComponent<Image> (), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logo-cdn.example/images/logos/clubs/"));
						

				
				//set names of the teams
				screen.transform.Find ("TopPanel/HomeTeam/teamname").GetComponent<Text> ().text = Club.GetName (homeClubId);
				screen.transform.Find ("TopPanel/AwayTeam/teamname").GetComponent<Text> ().text = Club.GetName (awayClubId);
				
				//set text for buttons and other translated static items
				screen.transform.Find ("TopPanel/PlayMatch/Text").GetComponent<Text> ().text = Translation.GetText ("play-match");
				screen.transform.Find ("MiddlePanel/SkipMatch/Text").GetComponent<Text> ().text = Translation.GetText ("quick-play");
				
				//get panel details
				screen.transform.Find ("MiddlePanel/Stadium").GetComponent<Text> ().text = StadiumData.GetName (Game.instance.g_matchday_nextfix.stadiumid);

				screen.transform.Find ("MiddlePanel/Date").GetComponent<Text> ().text = Helpers.FormatShortDateForVersion (Game.instance.CurrentDate);
				// DrawCompImage below overwrites this text for most competition types.
				screen.transform.Find ("MiddlePanel/Comp").GetComponent<Text> ().text = Helpers.getCompetitionName (Game.instance.g_matchday_nextfix.competitiontype, Game.instance.g_matchday_nextfix.competitionid, Game.instance.g_matchday_nextfix.countryid);
				// Must run after the line above, since it replaces the Comp text for leagues, cups
				// and qualification.
				DrawCompImage (Game.instance.g_matchday_nextfix.competitiontype);
				
				//Draw the Team Panels
				homeFormationID = Game.instance.g_tm [0].formationid;
				awayFormationID = Game.instance.g_tm [1].formationid;
				// The formation IDs and fixtureKitHelper must be set before DrawTeam runs, because
				// DrawTeam reads them.
				DrawTeam (homeLineup, MatchPreviewTeam.Home);
				DrawTeam (awayLineup, MatchPreviewTeam.Away);
			}
			else
			{//for quick match:
				GameObject screen = UI.screens[34];
				
				string currentLocale = Helpers.GetLocale ();
				
				//Draw the Team Panels
				homeLineup = Game.instance.g_tm [0].lineup;
				awayLineup = Game.instance.g_tm [1].lineup;
				
				//get the club ids
				homeClubId = Game.instance.g_tm [0].clubid;
				awayClubId = Game.instance.g_tm [1].clubid;
				
				//get url for the team logos
				string homeLogoUrl = Game.instance.g_ClubData [homeClubId].LogoFilename;
				string awayLogoUrl = Game.instance.g_ClubData [awayClubId].LogoFilename;
				
				//create kits for fixture
				fixtureKitHelper = new FixtureKitHelper ();
				fixtureKitHelper.SetFixtureKits (
					Game.instance.g_ClubData [homeClubId].HomeColour1,
					Game.instance.g_ClubData [homeClubId].HomeColour2,
					Game.instance.g_ClubData [awayClubId].HomeColour1,
					Game.instance.g_ClubData [awayClubId].HomeColour2,
					Game.instance.g_ClubData [awayClubId].AwayColour1,
					Game.instance.g_ClubData [awayClubId].AwayColour2);
				
				StartCoroutine (Game.instance.LoadImage (Helpers.GetClubImageUrl (homeLogoUrl), homeLogoUrl, screen.transform.Find ("TopPanel/HomeTeamImage/Image").GetComponent<Image> (), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logo-cdn.example/images/logos/clubs/"));
				StartCoroutine (Game.instance.LoadImage	(Helpers.GetClubImageUrl (awayLogoUrl), awayLogoUrl, screen.transform.Find ("TopPanel/AwayTeamImage/Image").GetComponent<Image> (), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logo-cdn.example/images/logos/clubs/"));
				
				//set names of the teams
				screen.transform.Find ("TopPanel/HomeTeam/teamname").GetComponent<Text> ().text = Club.GetName (homeClubId);
				screen.transform.Find ("TopPanel/AwayTeam/teamname").GetComponent<Text> ().text = Club.GetName (awayClubId);
				
				//get panel details
				screen.transform.Find ("MiddlePanel/Stadium").GetComponent<Text> ().text = StadiumData.GetName (Game.instance.g_matchday_nextfix.stadiumid);

				screen.transform.Find ("MiddlePanel/Date").GetComponent<Text> ().text = Helpers.FormatShortDateForVersion (Game.instance.CurrentDate);

				DrawCompImage (Game.instance.g_matchday_nextfix.competitiontype);
				
				//Draw the Team Panels
				homeFormationID = Game.instance.g_tm [0].formationid;
				awayFormationID = Game.instance.g_tm [1].formationid;
				DrawTeam (homeLineup, MatchPreviewTeam.Home);
				DrawTeam (awayLineup, MatchPreviewTeam.Away);
			}


			
		}

		/// <summary>
		/// Loads the competition logo and sets the competition label by type. League-type IDs 2, 7
		/// and 8 index g_LeagueData; continental cups (4) index g_continentalCompetitions with
		/// competitionid.
		/// </summary>
		void DrawCompImage(int compType)
		{
			GameObject screen = UI.screens[34];
			string logoFilename = string.Empty;
			
			switch (compType)
			{
				//competitionTypes 2 = LEAGUE, 7 = Start of NationalCup (only here for clarity), 8 = End of NationalCup (only here for clarity)
				case 2:
				case 7:
				case 8:
					logoFilename = Game.instance.g_LeagueData[Game.instance.g_matchday_nextfix.competitionid].PhotoFilename;
					StartCoroutine(Game.instance.LoadImage (Helpers.GetLeagueImageUrl(logoFilename), logoFilename, screen.transform.Find("MiddlePanel/CompImage").GetComponent<Image>() , Game.instance.cachedLeagueImages, "SM2018_league_image_cache", "https://logo-cdn.example/images/logos/leagues/"));
					screen.transform.Find ("MiddlePanel/Comp").GetComponent<Text> ().text = LeagueData.GetName(Game.instance.g_matchday_nextfix.competitionid);
					break;
				
				//competitionType 3 = CUP i.e National Cups
				case 3:	
					Cup cup = Game.instance.g_season.GetCup(Game.instance.g_matchday_nextfix.countryid, Game.instance.g_matchday_nextfix.competitionid);
					logoFilename = cup.LogoFilename;

					// A cup with no logo filename keeps whatever image was shown before and only
					// updates the name.
					if (logoFilename != null)
					{
						// Competitions 2 and 3 load their logo from the local resources instead of downloading it
						if(cup.CompetitionID == 2 || cup.CompetitionID == 3)
						{
							// For these two competitions the logo filename is a Resources path,
							// not a download name.
							screen.transform.Find ("MiddlePanel/CompImage").GetComponent<Image> ().sprite = (Sprite)Resources.Load<Sprite> (cup.LogoFilename);
						}
						else
						{
							StartCoroutine(Game.instance.LoadImage (Helpers.GetCupImageUrl(logoFilename), logoFilename, screen.transform.Find("MiddlePanel/CompImage").GetComponent<Image>() , Game.instance.cachedCupImages, "SM2018_cup_image_cache", "https://logo-cdn.example/images/logos/cups/"));
						}
					}

					screen.transform.Find ("MiddlePanel/Comp").GetComponent<Text> ().text = cup.Name;
					break;
				
				//competitionType 4 = Continental Cup 
				case 4:
					Cup continentalCup = Game.instance.g_season.GetCup(Game.instance.g_matchday_nextfix.countryid, Game.instance.g_matchday_nextfix.competitionid);
					logoFilename = Game.instance.g_continentalCompetitions[Game.instance.g_matchday_nextfix.competitionid].LogoFilename;
					StartCoroutine(Game.instance.LoadImage (Helpers.GetCupImageUrl(logoFilename), logoFilename, screen.transform.Find("MiddlePanel/CompImage").GetComponent<Image>() , Game.instance.cachedCupImages, "SM2018_cup_image_cache", "https://logo-cdn.example/images/logos/cups/"));
					screen.transform.Find ("MiddlePanel/Comp").GetComponent<Text> ().text = Helpers.getCompetitionName(Game.instance.g_matchday_nextfix.competitiontype, Game.instance.g_matchday_nextfix.competitionid, Game.instance.g_matchday_nextfix.countryid);
					break;
				
				//competitionType 5 = Qualification - has no logo
				case 5:
					screen.transform.Find ("MiddlePanel/Comp").GetComponent<Text> ().text = Helpers.getCompetitionName(Game.instance.g_matchday_nextfix.competitiontype);
					break;

				//else display without renaming the competition or adding a logo
				default:
					screen.transform.Find ("MiddlePanel/Comp").GetComponent<Text> ().text = Helpers.getCompetitionName(Game.instance.g_matchday_nextfix.competitiontype);
					break;
			}
		}

		/// <summary>
		/// Maps a formation x coordinate in 0..6 to 6 - x. Any other input returns 0, which places
		/// the player in the first column rather than throwing.
		/// </summary>
		int SwitchPosXFormationData(int posX)
		{
			switch (posX){
				case 6:
					return 0;
				case 5:
					return 1;
				case 4:
					return 2;
				case 3:
					return 3;
				case 2:
					return 4;
				case 1:
					return 5;
				case 0:
					return 6;
				default:
					return 0;
			}
			
			
		}
		
		void DrawTeam (int[] lineup, MatchPreviewTeam homeAway)
		{
			string str_homeaway = homeAway == MatchPreviewTeam.Home ? "HomeTactics" : "AwayTactics";
			int clubid = homeAway == MatchPreviewTeam.Home ? homeClubId : awayClubId;
			int formationid = homeAway == MatchPreviewTeam.Home ? homeFormationID : awayFormationID;
			Color colour = homeAway == MatchPreviewTeam.Home ? fixtureKitHelper.homeColour1 : fixtureKitHelper.awayColour1;
			
			if(homeAway == MatchPreviewTeam.Away)
			{
				// When both first kit colours match, the away side uses its second colour so the
				// two line-ups can be told apart on the pitch.
				if(fixtureKitHelper.homeColour1 == fixtureKitHelper.awayColour1)
				{
					colour = fixtureKitHelper.awayColour2;
				}
			}

			GameObject screen = UI.screens[34];
			GameObject formation = screen.transform.Find (str_homeaway + "/TacticPitch/Formation").gameObject;
			GameObject Bench = screen.transform.Find (str_homeaway + "/SubBench").gameObject;
			

			
			Vector2 formationSize = formation.GetComponent<RectTransform> ().sizeDelta;
			
			// Half the width of one column of the 7x9 formation grid. Positions below are placed
			// at cell centres, so this half-cell offset is needed.
			float xpos1 = formationSize.x / 7 / 2;
			float ypos1 = formationSize.y / 9 / 2;
			float startpos_xpos = xpos1;
			
			//a few things look confusing here but in the formation data, keepers are at the left of the pitch, strikers
			//at the right. So to make that work, we use the current the formation data x coordinates and turn it around. (subtract from 6 so you get the opposite side of the pitch for x)
			//but this doesnt effect the y coordinates - we want strikers to move up the y axis, keeper down, so we leave y alone.
			//Furthermore, the player game sprites have the pivot on the top left, so we have to move them sideways a bit to get them onto the grid
			//layout. Again, due to data - since x coordinates will now have to be on the left side of the pitch, we thus need to move them right, so we ADD xpos1 to them.
			//we do not add yposto them because it is measuring down the way anyway (the up down was due to the fgherence between how we set up pivot and way unity measures object y coordinates)
			//Lastly we also must multiply xcoord by 2 since we created a 7 by 9 grid for our formation data and thus our players sprite pivots have to be this grid one double the length
			//we multiple ypos by 2 by design - we dont need to only can have one multiplier so just to be safe, we double the y coordinates as well.
			//this should now work for all clubs formations.
			for (int i = 0; i < 11; i++)
			{


				FormationPosData formationPosData = FormationData.g_formations [formationid] [i];
				int playerid = lineup [i];
				int posGroup = Player.GetPosition (playerid);
				// Bit 0 of the position group marks a goalkeeper. Keepers are always drawn in
				// green regardless of kit colour.
				bool isGK = (posGroup & 1) != 0;



				// Mirrors the column so the formation's x axis faces the other way on screen: 0
				// becomes 6, 6 becomes 0, 3 stays 3. Values outside 0..6 collapse to column 0.
				int flippedPosX = SwitchPosXFormationData (formationPosData.pos [0]);
								

				GameObject go = formation.transform.GetChild (i).gameObject;
				go.transform.name = "Player" + playerid;
				// Each grid cell is 2*xpos1 wide and 2*ypos1 tall, so adding xpos1/ypos1 centres
				// the sprite in its cell. With a 700x900 formation rect, xpos1 = 50, ypos1 = 50,
				// and flipped column 2, row 4 lands at (250, 450).
				go.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (xpos1 * 2 * flippedPosX + xpos1, ypos1 * 2 * formationPosData.pos [1] + ypos1);
				go.transform.Find ("PlayerNameBox/Text").GetComponent<Text> ().text = Player.GetShortName (playerid);
				
				go.transform.Find ("PlayerShirt").GetComponent<Image> ().color = isGK ? Color.green : colour;
			
			}

			//now the bench with no formation data
			for (int i = 11, benchMemberCounter = 0; i < 18; i++, benchMemberCounter++)
			{
				int playerid = lineup [i];
				int posGroup = Player.GetPosition (playerid);
				bool isGK = (posGroup & 1) != 0;
				
				GameObject go = Bench.transform.GetChild (benchMemberCounter).gameObject;
				go.transform.name = "Player" + playerid;
				go.transform.Find ("PlayerNameBox/Text").GetComponent<Text> ().text = Player.GetShortName (playerid);
				
				go.transform.Find ("PlayerShirt").GetComponent<Image> ().color = isGK ? Color.green : colour;
				
			}

		}

		void ShowMatchOrAd(Button playMatchBtn)
		{
			// A pre-match boost counts like VIP and skips the advert.
			bool didUsePreMatchBoost = (Game.instance.matchdayBoost != null && Game.instance.matchdayBoost.DidUsePreMatchBoost() == true);
			
			//Skip the ad if VIP or the player used a pre game boost (which equals VIP for a day)
			if (Game.instance.VIP == 1 || didUsePreMatchBoost)
			{
				StartCoroutine (UI.GetInstance ().ContinueButtonClick (playMatchBtn));

			} //else if the ad hasnt shown yet, not playing on desktop and the game is not the China build
			else if ( ShowAd && !Game.isDesktop && !Game.instance.IsChinaBuild)
			{
				// Only the advert is shown on this press; the match does not continue until the
				// button is pressed again.
				AdsController.Instance.ShowInterstitial();
				ShowAd = false;
			}//else if ad has already shown OR the player is playing on desktop or a game that is the China build
			else
			{						
				StartCoroutine (UI.GetInstance ().ContinueButtonClick (playMatchBtn));
			}
			
		}
		
		enum MatchPreviewTeam
		{
			Home,
			Away
		}
	}

}
