/*
 * Runs the pitch-side hoarding adverts for a match. When the 3D match view first appears, Update
 * calls RequestAdverts, which picks an advert source and then loads either a fixed list of image
 * URLs or a list returned by an ad-service session. Each ad is downloaded once into advertQueue
 * (images directly, GIFs through a spawned helper object). The shared hoarding material then
 * cross-fades from its _Texture1 to _Texture2 while scrolling their offset along randomly chosen
 * curves. nextAdIndex and currentAdIndex index advertQueue, gifHelpers, advertTimes and
 * advertViews together, and these per-slot times and views feed MatchEnded's analytics and the
 * session-end report. SetupBillboards must run before Update, because Update writes to
 * billboardMat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Facebook.Unity;
using UnityEngine.Networking;
using UnityEngine.Analytics;
using System.IO;
using Unity.IO.Compression;

namespace cyberio
{
    public class MatchBillboardController : MonoBehaviour
    {

        float deltaTime;
        /// <summary>
        /// Singleton set in Awake.
        /// </summary>
        public static MatchBillboardController instance;

        /// <summary>
        /// True from StartTransition until FinishTransition. While it is set, viewing time is not
        /// counted.
        /// </summary>
        bool transitioning;
        /// <summary>
        /// Cross-fade amount from 0 to 1, passed to the shader's _Transition. With timeToAnimate at
        /// 1 and TimeScale at 1, a fade lasts one second.
        /// </summary>
        float progress;
        /// <summary>
        /// Fraction of the current scroll cycle. At 20 seconds per cycle, each frame adds
        /// deltaTime/20.
        /// </summary>
        float offsetProgress;
        float timeToAnimate = 1f;
        bool scrolling = true;

        /// <summary>
        /// Each curve maps cycle progress 0..1 to the horizontal texture offset.
        /// </summary>
        public List<AnimationCurve> scrollingAnimCurves;
        int randomCurveIndex;
        Vector2 currentOffset = new Vector2();
        float timeToScrollOnce = 20f;
        /// <summary>
        /// A private copy of the hoarding material, shared by all four hoardings, so one change
        /// updates every side.
        /// </summary>
        Material billboardMat;
        /// <summary>
        /// Set in StartTransition and copied into _Texture1 when the fade completes.
        /// </summary>
        Texture currentAdDisplayed;
        /// <summary>
        /// The material's starting texture. It is queued in place of any download that fails.
        /// </summary>
        Texture fallbackImage;


        /// <summary>
        /// Blocks Update from asking for another ad until FinishTransition clears it.
        /// </summary>
        bool nextAdRequested;
        /// <summary>
        /// Counts only at TimeScale 1, outside a transition, on the TV camera, and after the
        /// starting image has been replaced.
        /// </summary>
        float secondsAdvertShownFor;

        public int totalAdsToRequest = 3;

        /// <summary>
        /// In the switches below, 0 does nothing, 1 uses Game's self-hosted URLs, 2 opens an
        /// ad-service session, and 99 does nothing.
        /// </summary>
        int currentAdvertType = 0;

        /// <summary>
        /// After FinishTransition this equals nextAdIndex - 1, the slot now on screen.
        /// </summary>
        int currentAdIndex = 0;
        int nextAdIndex = 0;
        int chanceToShowOurAd = 0;

        /// <summary>
        /// Indexed by ad position and sized in RequestAdverts to totalAdsToRequest, or to the
        /// game's own URL count when that is larger, so an index at or past that size goes out of
        /// range.
        /// </summary>
        float[] advertTimes = new float[0];
        /// <summary>
        /// Sized together with advertTimes. ShowAdImage adds one per display of a successfully
        /// downloaded ad.
        /// </summary>
        int[] advertViews = new int[0];

        /// <summary>
        /// Ensures only the very first GetAdImage call waits 5 seconds.
        /// </summary>
        bool initialDelayHappened;
        string[] adImageURLs = new string[0];

        /// <summary>
        /// Kept after session start so EndBidStackSession can send the session ID and each ad's id.
        /// </summary>
        BidStackResonse bidStackResponse;
        private System.Random rng = new System.Random();

        public bool Scrolling
        {
            set
            {
                scrolling = value;
            }
        }
        bool nextAdIsGif;
        bool currentAdIsGif;

        /// <summary>
        /// One spawned GifTexture per slot. Its own material animates the frames, which Update
        /// copies into the billboard material.
        /// </summary>
        GifTexture[] gifHelpers = new GifTexture[0];
		string gifHelperPath = "GifHelper";
        /// <summary>
        /// Stays true until the first FinishTransition, so time spent showing the starting texture
        /// never counts as advert time.
        /// </summary>
        bool defaultImageShown = true;
        [HideInInspector]
        public float timeBetweenAds = 30;

        /// <summary>
        /// When every URL has been used, playback restarts at slot 0, but only if more than one ad
        /// is queued.
        /// </summary>
        bool loop = true;

        /// <summary>
        /// Each download path appends one entry, so position i normally holds the result for URL i.
        /// </summary>
        public List<BillboardAdvert> advertQueue = new List<BillboardAdvert>();
        
        /// <summary>
        /// Set once ads have been requested. MatchEnded also uses it to choose the analytics event
        /// name.
        /// </summary>
        bool matchAdRequestFiredOff = false;

        /// <summary>
        /// downloadSuccess is false for fallback entries, so they are shown but not counted as
        /// views.
        /// </summary>
        public class BillboardAdvert
        {
            public Texture advertTexture;
            public bool isGif;
            public bool downloadSuccess;
            public BillboardAdvert(Texture tex, bool success = true)
            {
                this.advertTexture = tex;
                downloadSuccess = success;
            }
        }

        /// <summary>
        /// Material slot 1 is copied from the east hoarding and written back into the same array,
        /// which is then assigned to all four hoardings.
        /// </summary>
        public void SetupBillboards()
        {
            Material[] mats = GameObject.Find("PitchExtras/HoardingsE").GetComponent<MeshRenderer>().sharedMaterials;
            billboardMat = new Material(mats[1]);
            mats[1] = billboardMat;

            GameObject.Find("PitchExtras/HoardingsE").GetComponent<MeshRenderer>().sharedMaterials = mats;
            GameObject.Find("PitchExtras/HoardingsN").GetComponent<MeshRenderer>().sharedMaterials = mats;
            GameObject.Find("PitchExtras/HoardingsW").GetComponent<MeshRenderer>().sharedMaterials = mats;
            GameObject.Find("PitchExtras/HoardingsS").GetComponent<MeshRenderer>().sharedMaterials = mats;


            currentAdDisplayed = billboardMat.GetTexture("_Texture1");
            fallbackImage = billboardMat.GetTexture("_Texture1");
        }

        /// <summary>
        /// Only the component is destroyed for a duplicate, not its GameObject.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(this);
            }
        }


        /// <summary>
        /// Picks the advert source, sizes the per-slot arrays, and starts loading.
        /// </summary>
        public void RequestAdverts()
        {
            currentAdvertType = Game.instance.matchAdvertType;

            if (currentAdvertType != 0)
            {
                System.Random rand = new System.Random();
                // Roll 0..99 against the configured percentage. With 30 percent, a roll of 45
                // gives 30 < 45 and switches to type 1, while a roll of 20 keeps the configured
                // type.
                int randomNumber = rand.Next(0, 100);
                chanceToShowOurAd = Game.instance.percentageOfMatchesToShowOurAds;

                if (chanceToShowOurAd < randomNumber)
                {
                    currentAdvertType = 1;
                }

                // Without a stored, non-empty advertising ID, the source also falls back to type
                // 1. So any nonzero type survives only when the roll passes and an ID exists.
                if (!(PlayerPrefs.HasKey("advertisingid") && !string.IsNullOrEmpty(PlayerPrefs.GetString("advertisingid"))))
                {
                    currentAdvertType = 1;
                }
            }

            timeBetweenAds = Game.instance.matchAdvertLength;
            totalAdsToRequest = Game.instance.matchAdsToRequest;

            // For type 1 the arrays must fit every URL index. With 3 ads requested and 5 URLs,
            // there are 5 slots.
            int adSlots = currentAdvertType == 1 ? Mathf.Max(totalAdsToRequest, Game.instance.selfHostedAdvertURLs.Length) : totalAdsToRequest;
            advertTimes = new float[adSlots];
            advertViews = new int[adSlots];

            gifHelpers = new GifTexture[adSlots];

            GetAdvertsToDisplay();
        }

        void Update()
        {

            // Fires RequestAdverts once, the first time the 3D view is active.
            if (!matchAdRequestFiredOff && SeController.instance.currentMatchView == SeController.MatchViewType.View_3D)
            {
                RequestAdverts();
                matchAdRequestFiredOff = true;
            }
            // After the match ends, fading, scrolling and ad rotation stop, but the GIF speed
            // block below still runs.
            if (!SeController.instance.HasFinishedMatch)
            {
                deltaTime = Time.deltaTime;

                if (SeController.instance.TimeScale == 1 && !transitioning && MatchCameraController.instance.currentCamType == CameraTypes.TV_CAM && !defaultImageShown)
                {
                    secondsAdvertShownFor += deltaTime;
                }

                if (transitioning)
                {
                    if (progress < 1f)
                    {
                        // Scaled by TimeScale, so the fade runs slower in slow motion.
                        // FinishTransition runs on the first frame after progress reaches 1.
                        progress += deltaTime * SeController.instance.TimeScale / timeToAnimate;
                        billboardMat.SetFloat("_Transition", progress);

                    }
                    else
                    {
                        FinishTransition();
                    }
                }

                if (scrolling && SeController.instance.TimeScale == 1)
                {
                    // GIF layers are skipped here because their offset is copied from the helper
                    // each frame below.
                    if (!currentAdIsGif)
                    {
                        billboardMat.SetTextureOffset("_Texture1", currentOffset);
                    }

                    if (!nextAdIsGif)
                    {
                        billboardMat.SetTextureOffset("_Texture2", currentOffset);
                    }

                    offsetProgress += deltaTime * SeController.instance.TimeScale / timeToScrollOnce;

                    currentOffset.x = scrollingAnimCurves[randomCurveIndex].Evaluate(offsetProgress);

                    // Wraps the cycle by subtracting 1 and picks a new curve. For example, 1.02
                    // becomes 0.02.
                    if (offsetProgress > 1f)
                    {
                        offsetProgress--;
                        randomCurveIndex = rng.Next(0, scrollingAnimCurves.Count);
                    }
                }


                // Requests a new ad once counted viewing time passes timeBetweenAds.
                if (secondsAdvertShownFor > timeBetweenAds && !nextAdRequested)
                {
                    DisplayNextAd();
                }
            }

            // At normal speed the GIF helpers play and their current frame, offset and scale are
            // mirrored into the billboard material. At any other time scale they are paused.
            if (SeController.instance.TimeScale == 1)
            {
                if (currentAdIsGif)
                {
                    gifHelpers[currentAdIndex].m_Speed = 1;

                    billboardMat.SetTextureOffset("_Texture1", gifHelpers[currentAdIndex].GetComponent<MeshRenderer>().materials[0].GetTextureOffset("_MainTex"));
                    billboardMat.SetTextureScale("_Texture1", gifHelpers[currentAdIndex].GetComponent<MeshRenderer>().materials[0].GetTextureScale("_MainTex"));
                    billboardMat.SetTexture("_Texture1", gifHelpers[currentAdIndex].GetComponent<MeshRenderer>().materials[0].GetTexture("_MainTex"));
                }
                if (nextAdIsGif)
                {
                    gifHelpers[nextAdIndex].m_Speed = 1;

                    billboardMat.SetTextureOffset("_Texture2", gifHelpers[nextAdIndex].GetComponent<MeshRenderer>().materials[0].GetTextureOffset("_MainTex"));
                    billboardMat.SetTextureScale("_Texture2", gifHelpers[nextAdIndex].GetComponent<MeshRenderer>().materials[0].GetTextureScale("_MainTex"));
                    billboardMat.SetTexture("_Texture2", gifHelpers[nextAdIndex].GetComponent<MeshRenderer>().materials[0].GetTexture("_MainTex"));
                }
            }
            else
            {
                if (currentAdIsGif)
                {
                    gifHelpers[currentAdIndex].m_Speed = 0;
                }
                if (nextAdIsGif)
                {
                    gifHelpers[nextAdIndex].m_Speed = 0;
                }

            }
        }

        /// <summary>
        /// Loads advertQueue[nextAdIndex] into _Texture2 and starts the fade. With an empty queue
        /// only the progress is reset.
        /// </summary>
        public void StartTransition()
        {

            ResetTransition();
            if (advertQueue.Count > 0)
            {
                transitioning = true;

                currentAdDisplayed = advertQueue[nextAdIndex].advertTexture;

                billboardMat.SetTexture("_Texture2", advertQueue[nextAdIndex].advertTexture);

                // Static images get their offset and scale reset, because a GIF previously in this
                // layer may have changed them.
                if (!nextAdIsGif)
                {
                    billboardMat.SetTextureOffset("_Texture2", new Vector2(0, 0));
                    billboardMat.SetTextureScale("_Texture2", new Vector2(1, 1));
                }
            }
        }

        /// <summary>
        /// Commits the faded-in texture to _Texture1 and clears the fade.
        /// </summary>
        void FinishTransition()
        {
            progress = 0f;
            transitioning = false;

            billboardMat.SetFloat("_Transition", progress);
            billboardMat.SetTexture("_Texture1", currentAdDisplayed);

            if (!nextAdIsGif)
            {
                billboardMat.SetTextureOffset("_Texture1", new Vector2(0, 0));
                billboardMat.SetTextureScale("_Texture1", new Vector2(1, 1));
            }

            if (defaultImageShown)
            {
                //game removes default upon first load, so don't count the loading texture as a successful advert view
                defaultImageShown = false;
            }
			else
			{
				// Time is added to currentAdIndex, the outgoing ad, before the indices move on.
				advertTimes[currentAdIndex] += secondsAdvertShownFor;
			}
            

            if (currentAdIsGif && gifHelpers[currentAdIndex] != null)
            {
                gifHelpers[currentAdIndex].gameObject.SetActive(false);
            }

            nextAdRequested = false;
            secondsAdvertShownFor = 0;
            // Advances the slots. For example, nextAdIndex 2 becomes 3 and currentAdIndex becomes
            // 2, the ad just faded in.
            nextAdIndex++;
            currentAdIndex = nextAdIndex - 1;

            currentAdIsGif = nextAdIsGif;
            nextAdIsGif = false;
        }

        public void ResetTransition()
        {
            progress = 0f;
            billboardMat.SetFloat("_Transition", progress);
        }

        void GetAdvertsToDisplay()
        {
            switch (currentAdvertType)
            {
                case 0:

                    break;

                case 1:
                    adImageURLs = Game.instance.selfHostedAdvertURLs;

                    if(adImageURLs.Length == 0)
                        return;

                    DisplayNextAd();

                    break;


                case 2:
                    StartCoroutine(StartBidStackSession());
                    break;
                case 99:
                    break;
            }
        }

        /// <summary>
        /// Downloads the slot's URL if it is not yet queued, otherwise reuses the queued entry. If
        /// neither branch applies, nothing is shown and nextAdRequested stays true, so rotation
        /// stops.
        /// </summary>
        void DisplayNextAd()
        {
            nextAdRequested = true;

			if (nextAdIndex < adImageURLs.Length)
            {
                if (advertQueue.Count < adImageURLs.Length)
                {
                    StartCoroutine(GetAdImage(adImageURLs[nextAdIndex]));

                }
                else
                {
                    ShowAdImage(true);
                }
            }
            else if (loop && advertQueue.Count > 1)
            {
                // Wraps around. With 3 URLs, after the third ad nextAdIndex is 3, so
                // currentAdIndex becomes 2 and nextAdIndex becomes 0.
                currentAdIndex = nextAdIndex - 1;
                nextAdIndex = 0;

                ShowAdImage(true);

            }

        }

        IEnumerator GetAdImage(string adImageURL)
        {

            if (!initialDelayHappened)
            {
                initialDelayHappened = true;
                yield return new WaitForSeconds(5);
            }
            

            // A URL is treated as a GIF only by its ending.
            if (adImageURL.EndsWith(".gif") || adImageURL.EndsWith(".gif/"))
            {
                nextAdIsGif = true;
				gifHelpers[nextAdIndex] = Instantiate((GameObject)Resources.Load(gifHelperPath)).GetComponent<GifTexture>();
                gifHelpers[nextAdIndex].m_GifFileNameOrUrl = adImageURL;
                gifHelpers[nextAdIndex].enabled = true;

                StartCoroutine(WaitForGifDownload());
            }
            else
            {
                nextAdIsGif = false;

                WWW www = new WWW(adImageURL);

                yield return www;

                if (!Helpers.WebRequestSuccessful(www))
                {
                    // A failed download still fills the slot, using the fallback texture with
                    // success false, so indices stay aligned.
                    advertQueue.Add(new BillboardAdvert(fallbackImage, false));
                    ShowAdImage();
                    yield break;
                }

                // 4x4 is only a starting size. LoadImageIntoTexture resizes the texture to the
                // downloaded image.
                Texture2D tex = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                
                www.LoadImageIntoTexture(tex);
                advertQueue.Add(new BillboardAdvert(tex));
                ShowAdImage();
            }

            
        }

        /// <summary>
        /// Polls every half second until the helper has created its frame container.
        /// </summary>
        IEnumerator WaitForGifDownload()
        {
            yield return new WaitForSeconds(0.5f);

            if(gifHelpers[nextAdIndex].gifFrames == null)
            {
                StartCoroutine(WaitForGifDownload());
            }
            else
            {
                switch (gifHelpers[nextAdIndex].gifFrames.GetCurrentLoadingState())
                {
                    // This case queues the fallback but does not call ShowAdImage.
                    case Gif2Textures.GifFrames.LoadingState.No_Load:
                        BillboardAdvert emptyAdvert = new BillboardAdvert(fallbackImage, false);
                        emptyAdvert.isGif = true;
                        advertQueue.Add(emptyAdvert);
                        break;
                    case Gif2Textures.GifFrames.LoadingState.Failed:
                        BillboardAdvert failedAdvert = new BillboardAdvert(fallbackImage, false);
                        failedAdvert.isGif = true;
                        advertQueue.Add(failedAdvert);
                        ShowAdImage();
                        break;
                    case Gif2Textures.GifFrames.LoadingState.In_Progress:
                    case Gif2Textures.GifFrames.LoadingState.Completed:

                        // Placeholder texture. The real frames come from the helper's material,
                        // copied in Update.
                        Texture2D tex = new Texture2D(4, 4);
                        BillboardAdvert inProgressAdvert = new BillboardAdvert(tex);
                        inProgressAdvert.isGif = true;
                        
                        advertQueue.Add(inProgressAdvert);
                        ShowAdImage();
                        break;
                }
            }
        }

        /// <summary>
        /// shownBefore is true when an already queued ad is replayed. It reactivates a GIF helper
        /// that FinishTransition hid.
        /// </summary>
        void ShowAdImage(bool shownBefore = false)
        {
            if (shownBefore && gifHelpers[nextAdIndex] != null)
            {
                nextAdIsGif = true;
                if (!gifHelpers[nextAdIndex].gameObject.activeSelf)
                {
                    gifHelpers[nextAdIndex].gameObject.SetActive(true);
                }
            }

            if (advertQueue[nextAdIndex].downloadSuccess)
            {
                advertViews[nextAdIndex]++;
            }

            StartTransition();
        }
        #region Bidstack Code

        Texture currentAdImage;
        bool currentAdIsSuccess;

        bool matchAdWasReported;

        /// <summary>
        /// Builds the session-start JSON by string concatenation. customerID stays "0" without an
        /// advertising ID, and age stays 0 unless both consent keys are "1".
        /// </summary>
        IEnumerator StartBidStackSession()
        {
            string customerID = "0";


            if (PlayerPrefs.HasKey("advertisingid") && !string.IsNullOrEmpty(PlayerPrefs.GetString("advertisingid")))
            {
                customerID = PlayerPrefs.GetString("advertisingid");
            }

            int age = 0;

            if (PlayerPrefs.HasKey("hasacceptedtargetedadsnew") && PlayerPrefs.GetString("hasacceptedtargetedadsnew") == "1" && PlayerPrefs.HasKey("isover18") && PlayerPrefs.GetString("isover18") == "1")
            {
                age = 24;
            }

            string gender = "male";

            string version = "SM/" + Application.version;
            version += " (Android)";

            int adQuantity = totalAdsToRequest;

            string authkey = "YOUR_BIDSTACK_AUTH_KEY";
            int tagID = 12;

            string formField = "{\"auth_key\":\"" + authkey + "\",\"user\":{\"id\":\"" + customerID + "\",\"age\":\"" + age + "\",\"gender\":\"" + gender + "\"},\"device\":{\"ua\":\"" + version + "\"},\"ad\":[{\"quantity\":" + adQuantity + ",\"tag_id\":" + tagID + "}]}";

            // Put supplies a raw body upload. The method is then switched to POST.
            UnityWebRequest webRequest = UnityWebRequest.Put("https://game-api.bidstack.com/session/start", System.Text.Encoding.UTF8.GetBytes(formField));
            webRequest.method = "POST";

            // The response is requested gzipped, and ProcessBidstackStartResponse decompresses it
            // before parsing.
            webRequest.SetRequestHeader("Accept-Encoding", "gzip");
            webRequest.uploadHandler.contentType = "application/json";


            yield return webRequest.Send();

            if (webRequest.error == null)
            {
                Game.LogConsole("Bidstack session STARTED successfully");
                ProcessBidstackStartResponse(webRequest.downloadHandler);
            }
            else
            {
                Game.LogConsole(webRequest.error);
            }

            webRequest.Dispose();
        }


        void ProcessBidstackStartResponse(DownloadHandler download)
        {
            string value = System.Text.Encoding.UTF8.GetString(Decompress(download.data));

            //Overriding the bidstack format to use a workaround that works for the json parser
            value = value.Replace("[[", "[");
            value = value.Replace("]]", "]");

            bidStackResponse = JsonUtility.FromJson<BidStackResonse>(value);

            // URLs are kept in response order. Only the first is fetched here, and the rest are
            // fetched as Update asks for further ads.
            adImageURLs = new string[bidStackResponse.data.Count];

            for (int i = 0; i < bidStackResponse.data.Count; i++)
            {
                adImageURLs[i] = bidStackResponse.data[i].ad_url;
            }
            
            if (adImageURLs.Length > 0)
            {
                
                StartCoroutine(GetAdImage(adImageURLs[nextAdIndex]));
                
            }
            else
            {
                Game.LogConsole("No bidstack ads returned!");
            }
        }

        IEnumerator EndBidStackSession()
        {
            if (bidStackResponse == null || bidStackResponse.data == null)
                yield break;

            string authkey = "YOUR_BIDSTACK_AUTH_KEY";
            int tagID = 12;

            string sessionID = bidStackResponse.session_id;

            string adInfoString = string.Empty;

            // Reports at most totalAdsToRequest ads, with commas only between entries. Three ads
            // give three objects joined by two commas. Clicks are always sent as 0.
            int reportedAds = Mathf.Min(totalAdsToRequest, bidStackResponse.data.Count);

            for (int i = 0; i < reportedAds; i++)
            {
                adInfoString += "{\"id\":\"" + bidStackResponse.data[i].id + "\",\"views\":" + advertViews[i] + ",\"clicks\":" + 0 + "}";
                if (i < reportedAds - 1)
                {
                    adInfoString += ",";
                }
            }

            string formField = "{\"auth_key\":\"" + authkey + "\",\"session_id\":\"" + sessionID + "\",\"ads\":[" + adInfoString + "],\"ext\":{\"data\":[{\"key\":\"advert-duration\",\"type\":\"integer\",\"value\":" + Mathf.RoundToInt(timeBetweenAds) + "}]}}";

            UnityWebRequest webRequest = UnityWebRequest.Put("https://game-api.bidstack.com/session/end", System.Text.Encoding.UTF8.GetBytes(formField));
            webRequest.method = "POST";

            webRequest.SetRequestHeader("Accept-Encoding", "gzip");
            webRequest.uploadHandler.contentType = "application/json";
            
            yield return webRequest.Send();

            if (webRequest.error == null)
            {
                ProcessBidstackEndResponse(webRequest.downloadHandler);
            }
            else
            {
                Game.LogConsole(webRequest.error);
            }

            webRequest.Dispose();
        }

        void ProcessBidstackEndResponse(DownloadHandler download)
        {
            Game.LogConsole("Bidstack session ENDED successfully");
        }

        #endregion

        /// <summary>
        /// Reads 4096-byte chunks until Read returns 0, collecting them into one array.
        /// </summary>
        private byte[] Decompress(byte[] gzip)
        {
            using (GZipStream stream = new GZipStream(new MemoryStream(gzip), CompressionMode.Decompress))
            {
                const int size = 4096;
                byte[] buffer = new byte[size];

                using (MemoryStream memory = new MemoryStream())
                {
                    int count = 0;

                    do
                    {
                        count = stream.Read(buffer, 0, size);

                        if (count > 0)
                        {
                            memory.Write(buffer, 0, count);
                        }
                    }
                    while (count > 0);

                    return memory.ToArray();
                }
            }
        }

        /// <summary>
        /// Closes the ad-service session for type 2, then sends analytics.
        /// </summary>
        public void MatchEnded()
        {
            switch (currentAdvertType)
            {
                case 0:
                    break;

                case 1:
                    adImageURLs = Game.instance.selfHostedAdvertURLs;
                    break;


                case 2:

                    StartCoroutine(EndBidStackSession());
                    break;
                case 99:
                    break;
            }

            string eventName = "PitchAdvert-";

            // The event name reflects the advert type only if ads were requested this match,
            // otherwise it is NoAds.
            if (matchAdRequestFiredOff)
            {
                switch (currentAdvertType)
                {

                    case 0:
                        eventName += "NoAds";
                        break;

                    case 1:
                        eventName += "Internal";
                        break;


                    case 2:
                        eventName += "External";
                        break;
                    default:
                        eventName += "Unknown";
                        break;
                }
            }
            else
            {
                eventName += "NoAds";

            }

            // MatchViewTimes index 0 holds 2D view time and index 1 holds 3D view time, as the
            // keys show.
            Dictionary<string, object> eventParameters = new Dictionary<string, object>
            {
                { "2D Time", Mathf.RoundToInt(SeController.instance.MatchViewTimes[0]) },
                { "3D Time", Mathf.RoundToInt(SeController.instance.MatchViewTimes[1]) }
            };



            AppsFlyerPluginWrapper.TrackEvent(eventName, string.Empty);

            Analytics.CustomEvent(eventName, eventParameters);

            // advertTimes only gains time in FinishTransition, so time for the ad still on screen
            // at the end is not included.
            float totalMatchViewTime = 0;
            for (int i = 0; i < advertTimes.Length; i++)
            {
                totalMatchViewTime += advertTimes[i];
            }

            Analytics.CustomEvent("MatchTotalTime", new Dictionary<string, object>
            {
                { "Time", Mathf.RoundToInt(SeController.instance.MatchViewTimes[0] + SeController.instance.MatchViewTimes[1]) },
                { "Ads Visible Time", Mathf.RoundToInt(totalMatchViewTime) }
            });

        }

        /// <summary>
        /// Whole years between two dates: the year difference minus one, plus one back once end has
        /// reached start's month and day.
        /// </summary>
        int Years(DateTime start, DateTime end)
        {
            return (end.Year - start.Year - 1) + (((end.Month > start.Month) || ((end.Month == start.Month) && (end.Day >= start.Day))) ? 1 : 0);
        }
    }

    /// <summary>
    /// Parsed by JsonUtility, so field names must match the response's JSON keys.
    /// </summary>
    [Serializable]
    public class BidStackResonse
    {
        public int status;
        public string message;
        public string session_id;

        public List<BidStackData> data;
    }
}
