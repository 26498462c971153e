/*
 * Builds and drives several modal screens: a help FAQ, a paged news feed, the inbox message view,
 * the username and date-of-birth entry, and the targeted-ads consent screen. Most screens follow
 * one pattern: pick a desktop or mobile prefab from Resources, open it through DisplayModal, stop
 * if that returns null, then find children by fixed hierarchy paths to fill text and bind buttons.
 * The news feed keeps its paging state in currentNewsArticle and currentMaxInfoPanels, which
 * generateNewsFeed advances across repeated "load more" calls. RefreshInboxModal and
 * showMessageAndNewsPanel find the inbox modal by the fixed name that showInboxModal gives it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using SimpleJSON;

namespace cyberio {

	public partial class ModalController : MonoBehaviour {

		/// <summary>
		/// Loads the help JSON from Resources and, for each paragraph whose dataID equals select,
		/// clones the inactive Question and Answer templates under the FAQ container. The button
		/// container is swapped for the FAQ container, and the back button swaps them back. If no
		/// paragraph matches, the FAQ shows nothing but the hidden templates.
		/// </summary>
		public void ShowHelpText(GameObject modal, int select){

			string jsonString = Resources.Load<TextAsset>("help").text;
			helpData returnedstate = JsonUtility.FromJson<helpData>(jsonString);
			GameObject backBtn = modal.transform.Find("BottomPanel/backBtn").gameObject;
			backBtn.SetActive(true);
			modal.transform.Find("BottomPanel/BtnContainer").gameObject.SetActive(false);
			modal.transform.Find("BottomPanel/FAQContainer").gameObject.SetActive(true);

			GameObject FAQ = modal.transform.Find("BottomPanel/FAQContainer/ScrollViewFAQ/FAQ").gameObject;
			GameObject Q = FAQ.transform.Find("Question").gameObject;
			GameObject A = FAQ.transform.Find("Answer").gameObject;
			// The templates stay inactive so they serve only as sources for the clones and never
			// show as rows themselves.
			Q.SetActive(false);
			A.SetActive(false);

			backBtn.GetComponent<Button>().onClick.AddListener(() => {
				// FindGameObjectsWithTag returns only active objects, so every child is
				// reactivated first; otherwise collapsed answer clones would be missed and never
				// destroyed.
				foreach (Transform child in FAQ.transform) {
					child.gameObject.SetActive(true);
				}

				GameObject[]  destroyables = GameObject.FindGameObjectsWithTag("HelpOptions");
				foreach (GameObject des in destroyables) Destroy(des);

				modal.transform.Find("BottomPanel/BtnContainer").gameObject.SetActive(true);
				modal.transform.Find("BottomPanel/FAQContainer").gameObject.SetActive(false);
				// The loop above also reactivated the two templates, so they are hidden again
				// here.
				Q.SetActive(false);
				A.SetActive(false);
				backBtn.SetActive(false);
			});

			foreach (paragraph myHelp in returnedstate.array.Where(p => p.dataID == select)) {

				GameObject Qclone = Instantiate(Q);
				Qclone.transform.parent = FAQ.transform;
				Qclone.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				Qclone.tag = "HelpOptions";

				GameObject Aclone = Instantiate(A);
				Aclone.transform.parent = FAQ.transform;
				Aclone.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				Aclone.tag = "HelpOptions";
				// The answer clone keeps the template's inactive state, so each answer starts
				// collapsed and only its question shows.
				Qclone.SetActive(true);

				Qclone.name = "Q:" + myHelp.paragraphID;
				Aclone.name = "A:" + myHelp.paragraphID;
				// Two fixed text substitutions are applied to the raw paragraph before it is
				// split.
				string text = myHelp.paragraphText.Replace("SM16", "SM18");
				text = text.Replace("Soccer Manager 16", "Soccer Manager 18");
				// The paragraph must contain the answer marker: "<faqq>How?<br /><faqa>Like this"
				// splits into "<faqq>How?<br />" and "Like this", and the question becomes "How?".
				// Without the marker the array has one element and array[1] throws
				// IndexOutOfRangeException.
				string[] array = text.Split(new String[] { "<faqa>" }, StringSplitOptions.None);
				array[0] = array[0].Replace("<faqq>", string.Empty);
				array[0] = array[0].Replace("<br />", string.Empty);
				Qclone.transform.Find("Text").GetComponent<Text>().text = array[0];
				Aclone.GetComponent<Text>().text = array[1];

				// Question button
				Qclone.GetComponent<Button>().onClick.AddListener(() => {
					// Each question toggles only its own answer, which the lambda captures per
					// iteration.
					Aclone.SetActive(!Aclone.activeSelf);
				});
			}
		}

		/// <summary>
		/// Caches loaded prefabs by resource path in modalGameObjects, so only the first call for a
		/// path hits Resources.Load. A path that fails to load caches null, and later calls return
		/// that null.
		/// </summary>
		public GameObject GetModalPrefab(String resourceLocation){

			if(!modalGameObjects.ContainsKey(resourceLocation)){
				modalGameObjects.Add(resourceLocation, Resources.Load<GameObject>(resourceLocation));
			}

			return modalGameObjects[resourceLocation];
		}

		/// <summary>
		/// Opens the news feed modal, clears any earlier rows, resets paging to the first page and
		/// builds it through generateNewsFeed.
		/// </summary>
		public void showNewsFeedModal()
		{

			String ModalPrefab = "Modals/NewsFeedModal_19";

			if(Game.isDesktop){
				ModalPrefab = "Modals/NewsFeedModal_19_Desktop";
			}

			GameObject newsModalPrefab = Resources.Load<GameObject>(ModalPrefab);
			GameObject modal = this.DisplayModal(newsModalPrefab, "News Feed");

			if(modal == null){
				return;
			}

			GameObject bottomPanel = modal.transform.Find("BottomPanel").gameObject;
			GameObject topPanel = modal.transform.Find("TopPanel").gameObject;
			GameObject newsFeedContainer = bottomPanel.transform.Find("NewsFeedContainer").gameObject;
			GameObject scrollContainer = newsFeedContainer.transform.Find("ScrollView").gameObject;

			DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

			//Text using Translation system
			topPanel.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("news-feed-title");

			// Old rows are cleared before the paging counters reset, so the rebuilt page does not
			// stack onto an earlier one.
			Transform existing = scrollContainer.transform.Find("InfoPanel");
			if (existing != null) {
				DestroyOldModals(existing);
			}

			// A page holds at most 3 articles: 7 articles give 3, 2 articles give 2, none gives 0
			// and no rows.
			this.currentMaxInfoPanels = (Game.instance.NewsFeedData.Count > 3) ? 3 : Game.instance.NewsFeedData.Count;
			this.currentNewsArticle = 0;
			generateNewsFeed(dateTime, modal);

			UI.GetInstance ().SetNewsFeedTime ();
		}

		/// <summary>
		/// Opens a single inbox message. The modal is renamed to a fixed name so RefreshInboxModal
		/// and showMessageAndNewsPanel can locate it, and its InboxScreen is kept in inboxScreen.
		/// </summary>
		public void showInboxModal(int msgID)
		{

			String ModalPrefab = "Modals/InboxMessageModal_19";
			if(Game.isDesktop){
				ModalPrefab = "Modals/InboxMessageModal_Desktop";
			}
			GameObject newsModalPrefab = Resources.Load<GameObject>(ModalPrefab);
			GameObject modal = this.DisplayModal(newsModalPrefab, "Message");

			if(modal == null){
				return;
			}
			modal.name = "InboxMessageModal_19";
			GameObject topPanel = modal.transform.Find("TopPanel").gameObject;

			var locale = Helpers.GetLocale();
			var dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

			GameObject closeBtn = topPanel.transform.Find("CloseBtn").gameObject;
			inboxScreen = modal.GetComponent<InboxScreen>();
			// The list is drawn before the selected message's content is shown.
			inboxScreen.DrawInbox(modal, msgID, true);
			inboxScreen.DisplayMessageContent(modal, msgID);
			// A normalized position of 0 scrolls the inbox list to its bottom.
			modal.transform.Find("BottomPanel/Inbox/InboxContainer/ScrollView").GetComponent<ScrollRect>().verticalNormalizedPosition = 0.0f;

			modal.transform.Find("BottomPanel/Inbox/InboxContainer/Inbox/Text").GetComponent<Text>().text = Translation.GetText("inbox");
			modal.transform.Find("TopPanel/Text").GetComponent<Text>().text = Translation.GetText("message-modal-title");
		}

		/// <summary>
		/// If an inbox modal is among activeModals and inboxScreen is set, closes through
		/// CloseModal and reopens the inbox on the current user's last message (index Count - 1).
		/// Otherwise nothing happens.
		/// </summary>
		public void RefreshInboxModal()
		{
			int modalIndex = -1;
			for (int i = 0; i < this.activeModals.Count; i++)
			{
				if (this.activeModals[i].name == "InboxMessageModal_19") {
					modalIndex = i;
					break;
				}
			}

			if (modalIndex != -1 && inboxScreen != null) {
				CloseModal();
				Instance ().showInboxModal(Game.instance.ManagedClub[Game.instance.g_currUser].messages.Count - 1);
			}
		}


		/// <summary>
		/// Destroys every child of the panel except those with a Camera. Destroy is deferred to the
		/// end of the frame, so childCount and the indices stay stable while the loop runs.
		/// </summary>
		private void DestroyOldModals(Transform hitBoxPanel){
			for(int i = 0; i < hitBoxPanel.transform.childCount; i++)
			{
				if (hitBoxPanel.transform.GetChild (i).GetComponent<Camera> () == null) {
					Destroy (hitBoxPanel.transform.GetChild (i).gameObject);
				}
			}
		}

		private void HidePlayerCardForNumpad(bool numPadShown, GameObject playerCard)
		{
			playerCard.SetActive(!numPadShown);
		}

		/// <summary>
		/// Coroutine that waits for the download, builds a sprite from the whole texture with its
		/// pivot at the bottom-left corner, then hides the loader and shows the image. The null
		/// checks skip images whose rows were destroyed during the wait, since a destroyed Unity
		/// object compares equal to null.
		/// </summary>
		private IEnumerator getImage(Image setImage, Image loaderImage, string getUrl = "http://visualise.com/wp-content/uploads/2015/07/news-thumbnail-youtube-1020x620-c-default.jpg")
		{
			WWW www = new WWW(getUrl);
			yield return www;

			if (setImage != null)
				setImage.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
			
			if (loaderImage != null)
				loaderImage.gameObject.SetActive(false);

			if (setImage != null)
				setImage.gameObject.SetActive(true);

		}

		/// <summary>
		/// Waits 0.1 seconds before reading the rect's height, giving layout time to size it. The
		/// sprite keeps its width and takes the rect's height.
		/// </summary>
		private IEnumerator SetMessageHeight(SpriteRenderer image, RectTransform rect)
		{
			yield return new WaitForSeconds(0.1f);

			image.size = new Vector2(image.size.x, rect.sizeDelta.y);
		}

		/// <summary>
		/// Uses the same 0.1 second wait, then copies the body text's height into the row's
		/// preferred layout height.
		/// </summary>
		private IEnumerator SetTextHeight(RectTransform textRect, RectTransform rowBodyText)
		{
			yield return new WaitForSeconds(0.1f);

			textRect.GetComponent<LayoutElement> ().preferredHeight = rowBodyText.sizeDelta.y;
		}

		public void OpenYoutubePage()
		{
			Application.OpenURL("https://www.youtube.com/channel/YOUTUBE_CHANNEL_ID/featured");
		}

		public void OpenPage(string VideoUrl)
		{
			Application.OpenURL(VideoUrl);
		}



		/// <summary>
		/// Appends rows for articles from currentNewsArticle up to, but not including,
		/// currentMaxInfoPanels, and advances currentNewsArticle so each call continues where the
		/// last stopped. With 7 articles, the first call builds 0 to 2. The first "load more"
		/// raises the limit to 6 and builds 3 to 5. The second raises it to 7, builds 6, and no
		/// further button appears.
		/// </summary>
		public void generateNewsFeed(DateTime dateTime, GameObject modal){

			GameObject bottomPanel = modal.transform.Find("BottomPanel").gameObject;
			GameObject topPanel = modal.transform.Find("TopPanel").gameObject;

			GameObject scrollContainer = bottomPanel.transform.Find("NewsFeedContainer/ScrollView").gameObject;
			GameObject infoPanel = scrollContainer.transform.Find("InfoPanel").gameObject;

			int val = 0;
			// val is reread from currentNewsArticle on each pass, and the loop breaks once it
			// reaches the limit. If the limit is 0, the loop never runs.
			while(val < currentMaxInfoPanels){
				val = currentNewsArticle;
				if(val == currentMaxInfoPanels){
					break;
				}
				// Box types 1 and 2 build video rows, 3 builds a text update with a body, and 4
				// builds a plain row with an image. Any other value builds nothing, but the
				// counter still advances.
				switch (Game.instance.NewsFeedData[val].BoxType){

					case 1:
					case 2:
					GameObject infoRowVideoObj = Instantiate(GetModalPrefab(infoRowVideo), infoPanel.transform, false);
					infoRowVideoObj.SetActive(true);
					Image infoVideoImage = infoRowVideoObj.transform.Find("InfoHeading/Image").GetComponent<Image>();
					Image infoVideoLoaderImage = infoRowVideoObj.transform.Find("InfoHeading/LoaderImage").GetComponent<Image>();
					string infoVideoURL = Game.instance.NewsFeedData[val].VideoImageURL;
					StartCoroutine(this.getImage(infoVideoImage, infoVideoLoaderImage, infoVideoURL));

					// Type 2 uses the video layout but hides the play button.
					if (Game.instance.NewsFeedData[val].BoxType == 2) {
						infoRowVideoObj.transform.Find("InfoHeading/playButton").gameObject.SetActive(false);
					} else {
						infoRowVideoObj.transform.Find("InfoHeading/playButton").gameObject.SetActive(true);
					}

					// Bind open video button
					string infoVideoLink = Game.instance.NewsFeedData[val].LinkURL;

					Transform videoTransform = infoRowVideoObj.transform;
					videoTransform.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
					videoTransform.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
						OpenPage(infoVideoLink);
					});

					// Get dates
					dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
					// InfoDate counts seconds since the Unix epoch in UTC and is shown in local
					// time. For example, 86400 gives 2 January 1970, 00:00 UTC, which prints as
					// "02 / 01" in a UTC time zone.
					dateTime = dateTime.AddSeconds( Game.instance.NewsFeedData[val].InfoDate).ToLocalTime();

					infoRowVideoObj.transform.Find("InfoHeading/InfoTitleText").GetComponent<Text>().text = Game.instance.NewsFeedData[val].InfoTitle;
					infoRowVideoObj.transform.Find("InfoHeading/InfoContentText").GetComponent<Text>().text = Game.instance.NewsFeedData[val].Category;
					infoRowVideoObj.transform.Find("InfoHeading/InfoDateText").GetComponent<Text>().text = dateTime.ToString("dd / MM");

					break;
					case 3:
					GameObject infoRowTextObj = Instantiate(GetModalPrefab(infoRowTextUpdate), infoPanel.transform, false);
					infoRowTextObj.SetActive(true);
					Image infoTextImage = infoRowTextObj.transform.Find("InfoHeading/Image").GetComponent<Image>();
					Image infoTextLoaderImage = infoRowTextObj.transform.Find("InfoHeading/LoaderImage").GetComponent<Image>();
					string infoTextLink = Game.instance.NewsFeedData[val].LinkURL;

					Transform textTransform = infoRowTextObj.transform;
					textTransform.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
					textTransform.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
						OpenPage(infoTextLink);
					});

					// Get dates
					dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
					dateTime = dateTime.AddSeconds( Game.instance.NewsFeedData[val].InfoDate).ToLocalTime();

					infoRowTextObj.transform.Find("InfoHeading/InfoTitleText").GetComponent<Text>().text = Game.instance.NewsFeedData[val].InfoTitle;
					infoRowTextObj.transform.Find("InfoHeading/InfoContentText").GetComponent<Text>().text = Game.instance.NewsFeedData[val].Category;
					// Text-update rows show the full date and time in the current culture's
					// default format instead of day and month.
					infoRowTextObj.transform.Find("InfoHeading/InfoDateText").GetComponent<Text>().text = dateTime.ToString();

					// Load text
					string text = Game.instance.NewsFeedData[val].InfoMessage;
					// ",," becomes a line break and ".." becomes a bullet, so "A,,..B" turns into
					// "A" and "•B" on the next line. Replace works left to right without overlap,
					// so "..." turns into "•.".
					text = text.Replace(",,","\n");
					text = text.Replace("..", "•");

					string infoTextUrl = Game.instance.NewsFeedData[val].ImageURL;
					StartCoroutine(this.getImage(infoTextImage, infoTextLoaderImage, infoTextUrl));

					RectTransform infoTextRect = infoRowTextObj.transform.Find("InfoBodyTextContainer/InfoBodyText").GetComponent<RectTransform>();
					infoTextRect.GetComponent<Text>().text = text;
					break;
					case 4:
					GameObject infoRowObj = Instantiate(GetModalPrefab(infoRowText), infoPanel.transform, false);
					infoRowObj.SetActive(true);

					Image image = infoRowObj.transform.Find("InfoHeading/Image").GetComponent<Image>();
					Image loaderImage = infoRowObj.transform.Find("InfoHeading/LoaderImage").GetComponent<Image>();

					string link = Game.instance.NewsFeedData[val].LinkURL;

					Transform transform = infoRowObj.transform;
					transform.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
					transform.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
						OpenPage(link);
					});

					// Get dates
					dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
					dateTime = dateTime.AddSeconds( Game.instance.NewsFeedData[val].InfoDate).ToLocalTime();

					infoRowObj.transform.Find("InfoHeading/InfoTitleText").GetComponent<Text>().text = Game.instance.NewsFeedData[val].InfoTitle;
					infoRowObj.transform.Find("InfoHeading/InfoContentText").GetComponent<Text>().text = Game.instance.NewsFeedData[val].Category;
					infoRowObj.transform.Find("InfoHeading/InfoDateText").GetComponent<Text>().text = dateTime.ToString("dd / MM");

					string getUrl = Game.instance.NewsFeedData[val].ImageURL;
					StartCoroutine(this.getImage(image, loaderImage, getUrl));
					break;
				}

				currentNewsArticle ++;

			}



			// The button appears only while articles remain. Clicking it destroys the button,
			// raises the limit by 3 (clamped to the article count) and calls this method again,
			// which appends the next page and adds a new button if more remain.
			if(this.currentMaxInfoPanels < Game.instance.NewsFeedData.Count){
				GameObject rowPanel2 = Instantiate(GetModalPrefab(loadMoreButton), infoPanel.transform, false);
				rowPanel2.SetActive(true);

				Transform transform = rowPanel2.transform;
				transform.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
				transform.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
					Destroy(rowPanel2);
					currentMaxInfoPanels = currentMaxInfoPanels + 3;
					if(currentMaxInfoPanels > Game.instance.NewsFeedData.Count){
						currentMaxInfoPanels = Game.instance.NewsFeedData.Count;
					}

					generateNewsFeed(dateTime, modal);

				});
			}
		}

		/// <summary>
		/// Switches the open inbox modal between the message tab (panelType 1) and the news tab
		/// (panelType 2). Any other value deactivates both containers and changes nothing else. The
		/// news branch clears old rows and resets paging but does not build rows itself.
		/// </summary>
		public void showMessageAndNewsPanel(int panelType)
		{
			Game instance = Game.instance;
			// This depends on the inbox modal being open under this exact hierarchy path, with the
			// fixed name that showInboxModal gives it. Find returns null if it is not there.
			GameObject bottomPanel = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/InboxMessageModal_19/BottomPanel").gameObject;
			GameObject topPanel = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/InboxMessageModal_19/TopPanel").gameObject;
			GameObject tabButtons = bottomPanel.transform.Find("TabButtons").gameObject;
			GameObject newsFeedContainer = bottomPanel.transform.Find("NewsFeedContainer").gameObject;
			GameObject messageContainer = bottomPanel.transform.Find("MessageContainer").gameObject;
			GameObject inbox = bottomPanel.transform.Find("Inbox").gameObject;

			GameObject buttons = bottomPanel.transform.Find("Buttons").gameObject;

			GameObject scrollContainer = newsFeedContainer.transform.Find("ScrollView").gameObject;
			DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

			var locale = Helpers.GetLocale();

			// The tab objects are stored in fields on every call.
			newsTab = tabButtons.transform.Find("NewsFeed").gameObject;
			messageTab = tabButtons.transform.Find("Inbox").gameObject;

			newsFeedContainer.SetActive (panelType == 2);
			messageContainer.SetActive (panelType == 1);

			if (panelType == 2) {
				Transform existing = scrollContainer.transform.Find ("InfoPanel");
				if (existing != null) {
					DestroyOldModals (existing);
				}

				inbox.gameObject.SetActive (false);
				messageContainer.SetActive (false);
				newsFeedContainer.SetActive (true);
				tabButtons.GetComponent<TabsBlue> ().TabSelectedIndex (1);
				buttons.SetActive (false);

				this.currentMaxInfoPanels = (Game.instance.NewsFeedData.Count > 3) ? 3 : Game.instance.NewsFeedData.Count;
				this.currentNewsArticle = 0;
			} else if (panelType == 1) {
				inbox.gameObject.SetActive (true);
				messageContainer.SetActive (true);
				newsFeedContainer.SetActive (false);
				tabButtons.GetComponent<TabsBlue> ().TabSelectedIndex (0);
				buttons.SetActive (true);
				for (int i = 0; i < instance.ManagedClub [instance.g_currUser].messages.Count; i++) {
					Message msg = instance.ManagedClub [instance.g_currUser].messages [i];
					string text = msg.Text;
					int currUserSelectedInbox = instance.ManagedClub [instance.g_currUser].messages.Count - 1;
				}
			}
		}

		/// <summary>
		/// Adds an AjaxRequest component to this GameObject and posts the "getuser" action, with
		/// GetFixtureListDataCallback as the handler.
		/// </summary>
		private void GetFixtureListData()
		{
			AjaxRequest request = base.gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("action", "getuser");
			request.Post(parameters, new AjaxRequestWWWCallback(GetFixtureListDataCallback));
		}

		private void GetFixtureListDataCallback(WWW response)
		{
			// JSON.Parse may yield null, so the "infoData" lookup is guarded.
			JSONNode rootNode = JSON.Parse(response.text);
			if (rootNode != null)
			{
				JSONNode fixturesNode = rootNode["infoData"];
			}
			int length = 0;
		}

		/// <summary>
		/// Opens the name entry modal. When startGame is true, the translated welcome text with one
		/// fixed substring removed and its placeholder filled becomes both the modal title and the
		/// welcome message, and the close button is shown. Otherwise the title is empty, the
		/// welcome message is hidden, and the input is prefilled with ManagerData.GetName(0).
		/// </summary>
		public void ShowUsernameChangeModal(bool startGame)
		{
			GameObject modal = null;
			GameObject modalPrefab = null;
			string modalName = string.Empty;

			if(Game.isDesktop){
				modalPrefab = Resources.Load<GameObject>("Modals/UsernameModal_Desktop");
			} else {
				modalPrefab = Resources.Load<GameObject>("StartUpFiles/UsernameModal");
			}

			string text = Translation.GetText("welcome-message");

			if(startGame){
				text = text.Replace("2018", String.Empty);
				modalName = Translation.TemplateReplace (text, new Dictionary<string, string>
					{
						{"Soccer Manager", Game.GameName}
					});
			}

			modal = DisplayModal(modalPrefab, modalName);

			if(modal == null){
				return;
			}

			if(startGame)
			{
				modal.transform.Find("BottomPanel/WelcomeMsg").GetComponent<Text>().text = Translation.TemplateReplace (text, new Dictionary<string, string>
					{
						{"Soccer Manager", Game.GameName}
					});

				modal.transform.Find("BottomPanel/InfoPanel/NameText").GetComponent<Text>().text = Translation.GetText("enter-name-text");
				modal.transform.Find("TopPanel/CloseBtn").gameObject.SetActive(true);
			}
			else
			{
				modal.transform.Find("BottomPanel/WelcomeMsg").gameObject.SetActive(false);
				modal.transform.Find("BottomPanel/InfoPanel/NameText").GetComponent<Text>().text = Translation.GetText("enter-name-title");
				modal.transform.Find("BottomPanel/InfoPanel/NameInputField").GetComponent<InputField>().text = ManagerData.GetName(0);
			}

			modal.transform.Find("BottomPanel/InfoPanel/DOB/Title").GetComponent<Text>().text = Translation.GetText("date-of-birth");
			modal.transform.Find("BottomPanel/InfoPanel/Confirm/Text").GetComponent<Text>().text = Translation.GetText("confirm");
			// These fields are assigned before the listener is added, and the lambda reads the
			// input text at click time, not at setup.
			modal.GetComponent<UsernameChange>().confirmUserButton = modal.transform.Find("BottomPanel/InfoPanel/Confirm").GetComponent<Button>();
			modal.GetComponent<UsernameChange>().usernameInput = modal.transform.Find("BottomPanel/InfoPanel/NameInputField/UsernameInput").GetComponent<Text>();
			modal.GetComponent<UsernameChange>().confirmUserButton.onClick.AddListener(() => {
				UsernameChange.ChangeUsername(modal.GetComponent<UsernameChange>().usernameInput.text, true);
			});

			// Stores startGame in UsernameChange's static state for the username change flow to
			// read.
			UsernameChange.SetStartGameStatus(startGame);

			//if they hit the age button.
			modal.transform.Find("BottomPanel/InfoPanel/Confirm").GetComponent<Button>().onClick.AddListener(() => {
				bool isOver18 = CalculateIfOver18();
				SubmitIsOver18(isOver18);
				CloseModal();
			});
		}

		/// <summary>
		/// Opens the targeted-ads consent screen. Its close button is hidden, so leaving goes
		/// through accept or decline, and both call AttemptToSendAcceptedDetails. A saved language
		/// of "tr_TR" selects the alternate translation keys for the heading and body.
		/// </summary>
		public void ShowTermsModal(){
			GameObject newModal = null;
			GameObject modalPrefab = null;
			var currLanguage = PlayerPrefs.GetString("PrefLang");

			modalPrefab = Resources.Load<GameObject>("StartUpFiles/TermsModal");
			string getTranslation = Translation.GetText("targeted-adverts-personalise-heading");

			if(currLanguage == "tr_TR"){
				getTranslation = Translation.GetText("targeted-adverts-personalise-heading-turkish");
			}

			newModal = DisplayModal(modalPrefab, getTranslation);

			if(newModal == null){
				return;
			}

			newModal.transform.Find("TopPanel/CloseBtn").gameObject.SetActive(false);
			newModal.name = "TermsModal";

			newModal.transform.Find("BottomPanel/InfoPanel/TextPanel/Confirm").GetComponent<Button>().onClick.AddListener(() => {
				AttemptToSendAcceptedDetails(true);
			});

			newModal.transform.Find("BottomPanel/InfoPanel/Panel/decline").GetComponent<Button>().onClick.AddListener(() => {
				AttemptToSendAcceptedDetails(false);
			});

			newModal.transform.Find("BottomPanel/InfoPanel/Panel/Privacy").GetComponent<Button>().onClick.AddListener(() => {
				Application.OpenURL("https://www.gamestudio.example/privacy/");
			});

			newModal.transform.Find("BottomPanel/InfoPanel/Panel/Terms").GetComponent<Button>().onClick.AddListener(() => {
				Application.OpenURL("https://www.gamestudio.example/terms/");
			});

			newModal.transform.Find("BottomPanel/InfoPanel/Panel/Terms/Text").GetComponent<Text>().text = Translation.GetText("terms-of-use");
			newModal.transform.Find("BottomPanel/InfoPanel/Panel/Privacy/Text").GetComponent<Text>().text = Translation.GetText("targeted-adverts-view-privacypolicy");
			newModal.transform.Find("BottomPanel/InfoPanel/Panel/decline/Text").GetComponent<Text>().text = Translation.GetText("targeted-adverts-non-relevant");
			newModal.transform.Find("BottomPanel/InfoPanel/TextPanel/Confirm/Text").GetComponent<Text>().text = Translation.GetText("targeted-adverts-agree-button");

			// The body is three translated sentences joined with single spaces.
			var fullSentence = Translation.GetText("targeted-adverts-personalise-sentence1") + " " + Translation.GetText("targeted-adverts-personalise-sentence2") + " " + Translation.GetText("targeted-adverts-personalise-sentence3");

			if(currLanguage == "tr_TR"){
				fullSentence = Translation.GetText("targeted-adverts-personalise-sentence1-turkish") + " " + Translation.GetText("targeted-adverts-personalise-sentence2-turkish") + " " + Translation.GetText("targeted-adverts-personalise-sentence3-turkish");
			}

			newModal.transform.Find("BottomPanel/InfoPanel/TextPanel/TermsText").GetComponent<Text>().text = fullSentence;
		}

		/// <summary>
		/// Submits the choice, closes the terms modal, then opens the name entry in its non-start
		/// mode, in that order.
		/// </summary>
		private void AttemptToSendAcceptedDetails(bool TargetedAdsAccepted){
				SubmitTargetedAdsAccepted(TargetedAdsAccepted);
				Instance().CloseModal();
				ShowUsernameChangeModal(false);
		}

		/// <summary>
		/// Posts the choice as "1" or "0" with the customer id from the "prefservercid" preference
		/// and ignores the response. The local preference is written and AcceptConsent is called
		/// right away, without waiting for the server and for either choice.
		/// </summary>
		private void SubmitTargetedAdsAccepted(bool accepted){
			AjaxRequest request = new AjaxRequest();
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("action", "setTargettedAds");
			parameters.Add("acceptedtargetedads", (accepted ? "1" : "0"));
			parameters.Add("custid", PlayerPrefs.GetString("prefservercid"));
			request.Post(parameters, new AjaxRequestWWWCallback((response) => { }));

			PlayerPrefs.SetString("hasacceptedtargetedadsnew", (accepted ? "1" : "0"));
			AdsController.Instance.AcceptConsent();
		}
	}
}
