/*
 * Handles manager moves between clubs, the image caches that fill UI images, and the name pack
 * that supplies real names for players, clubs, leagues, stadiums and cups. Image coroutines look
 * in a name-keyed Cache dictionary first, treat entries older than one day as stale, download
 * through WWW, and fall back to placeholder sprites on failure. A name pack is one text made of
 * delimited sections, read from a bundled resource or downloaded in two steps. It is parsed by
 * ProcessNamePackData into the shared g_* tables, whose lookup dictionaries map pack IDs to
 * internal keys. ChangeNamePack chooses the source and records the choice in PlayerPrefs and on
 * the server.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using CielaSpike;
using System.Linq;

#pragma warning disable CS0618 // UnityWebRequest.Get is marked as obsolete, but doesn't seem to have a non-obsolete equivalent?

namespace cyberio
{
    /// <summary>
    /// The Game MonoBehaviour
    /// </summary>
    public partial class Game : MonoBehaviour
    {
        /// <summary>
        /// Moves a manager to clubID, where 0 means no club, after updating the career list from
        /// ManagerProfile.GetCareerHistory. An open entry (EndDate of DateTime.MinValue) is closed
        /// at the current date, and a new open entry is added for a non-zero club. Manager ID 0 is
        /// the player, who also gets managed-club, message, transfer and top and bottom bar
        /// updates.
        /// </summary>
        public static void MoveManager(int managerID, short clubID) {
            LogConsole("Game::movemanager - moving manager id: " + managerID + " to club id: " + clubID);

            List<CareerEntry> careerEntry = ManagerProfile.GetCareerHistory(managerID);

            // if there's career history, update the most recent club
            if (careerEntry != null) {
                // Only the last entry can be open, so only it is closed, and only when its EndDate
                // is still the MinValue marker.
                if (careerEntry.Count > 0 && careerEntry[careerEntry.Count - 1].EndDate == DateTime.MinValue) {
                    careerEntry[careerEntry.Count - 1].EndDate = Game.instance.CurrentDate;
                }
                // career history doesn't exist but manager is at a club
            } else if (ManagerData.GetClubID(managerID) != 0) {
                // create new career history
                careerEntry = new List<CareerEntry>();
                // add existing club to whole history
                careerEntry.Add(new CareerEntry());
                // With no history but a current club, the stay is recorded as a closed entry from
                // the game's StartDate to today, so the new club is added as the second entry.
                careerEntry[0].ClubID = ManagerData.GetClubID(managerID);
                careerEntry[0].StartDate = Game.instance.StartDate;
                careerEntry[0].EndDate = Game.instance.CurrentDate;
            }

            // Moving to club 0 ends the career list with the closed entry and adds no new one.
            if (clubID != 0) {
                // add new career entry
                int careerHistoryLength = careerEntry.Count;
                careerEntry.Add(new CareerEntry());
                careerEntry[careerHistoryLength].ClubID = clubID;
                careerEntry[careerHistoryLength].StartDate = Game.instance.CurrentDate;
                careerEntry[careerHistoryLength].EndDate = DateTime.MinValue;
            }

            // Must be read before ClubID is overwritten below, because the no-club branch uses the
            // old club for its messages and transfer cleanup.
            short oldClubID = ManagerData.GetClubID(managerID);

            // move manager to new club
            Game.instance.g_ManagerData[managerID].ClubID = clubID;

            // if it's the player
            if (managerID == 0) {
                // A new club gets a fresh ManagedClub for the current user, unlocks time and
                // restarts the matchday flow at position 0.
                if (clubID != 0) {
                    LogConsole("Manager Name = " + ManagerData.GetName(0));

                    Game.instance.ManagedClub[Game.instance.g_currUser] = new ManagedClub();
                    cyberio.ManagedClub.Init(Game.instance.ManagedClub[Game.instance.g_currUser], clubID, null, null, false);

                    Game.instance.timeLocked = false;
                    // reset user position in the matchday flow
                    Game.instance.g_matchday_flowpos = 0;
                } else {
                    // When the player leaves a club, the managed club ID drops to 0, two messages
                    // carry the old club ID (one also gets GetRand(2)), and that club's pending
                    // transfers are removed.
                    Game.instance.ManagedClub[Game.instance.g_currUser].ClubID = 0;
                    Messages.Add(3, new object[] { oldClubID });
                    Messages.Add(6, new object[] { oldClubID, instance.Random.GetRand(2)});
                    Transfers.RemovePendingTransfersForClub(oldClubID, false);
                }

                // Both bars are redrawn for either branch so they show the new club state.
                Game.instance.ui.UpdateTopBar();
                Game.instance.ui.updateBottomBar();
            }
        }

        /// <summary>
        /// Validates the certificate, accepting it only when there are no validation issues
        /// </summary>
        public static bool Validator(System.Object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Creates each of the four image cache dictionaries only when it is null, so entries
        /// already cached stay in place across calls.
        /// </summary>
        public void LoadImageCache() {
            try {
            } catch (Exception) {
                // do nothing
            } finally {
                if (instance.cachedPlayerImages == null) {
                    instance.cachedPlayerImages = new Dictionary<string, Cache>();
                }

                if (instance.cachedClubImages == null) {
                    instance.cachedClubImages = new Dictionary<string, Cache>();
                }

                if (instance.cachedCupImages == null) {
                    instance.cachedCupImages = new Dictionary<string, Cache>();
                }

                if (instance.cachedLeagueImages == null) {
                    instance.cachedLeagueImages = new Dictionary<string, Cache>();
                }
            }
        }

        /// <summary>
        /// The first argument is matched against the club, league and cup logo path prefixes; any
        /// of them gives the missing-club sprite, anything else gives the missing-player sprite.
        /// LoadImage passes its imageType here, not the image URL.
        /// </summary>
        public void LoadDefaultImage(string imageUrl, Image imageToChange) {
            if (imageUrl.Contains("https://images.example/images/logos/clubs/") || imageUrl.Contains("https://images.example/images/logos/leagues/") || imageUrl.Contains("https://images.example/images/logos/cups/")) {
                imageToChange.sprite = ImageController.MissingClubImage;
            } else {
                imageToChange.sprite = ImageController.MissingPlayerImage;
            }
            // LoadImage hides the image while downloading, so the placeholder must enable it
            // again.
            imageToChange.enabled = true;
        }

        /// <summary>
        /// Fetches many club logos at once. imageInfo maps download URL to image name, and the
        /// results land in clubImageCache under that name once every request has finished.
        /// </summary>
        public IEnumerator GetClubImages(Dictionary<string, string> imageInfo, Dictionary<string, Cache> clubImageCache, string saveFileName) {
                // Moves the coroutine to Unity's main thread, where StartCoroutine and WWW must be
                // called.
                yield return Ninja.JumpToUnity;
            Dictionary<string, Sprite> spritesToCache = new Dictionary<string, Sprite>();
            List<Coroutine> imageRequests = new List<Coroutine>();
            foreach (KeyValuePair<string, string> kvp in imageInfo) {
                // All requests start before any is awaited, so downloads overlap instead of
                // running one after another.
                imageRequests.Add(StartCoroutine(FireOffImageRequest(kvp, clubImageCache, spritesToCache)));
            }

            // Waiting on each Coroutine in turn ends only when the slowest request is done, so
            // spritesToCache is complete before the merge.
            for (int i = 0; i < imageRequests.Count; i++) {
                yield return imageRequests[i];
            }

            // New names are added. An existing name is replaced only when forceClubImageUpdate is
            // set, otherwise the older cached sprite is kept.
            foreach (KeyValuePair<string, Sprite> kvp in spritesToCache) {
                if (!clubImageCache.ContainsKey(kvp.Key)) {
                    Cache.AddImageToCache(kvp.Key, DateTime.Now, kvp.Value, clubImageCache);
                } else if (forceClubImageUpdate == true) {
                    clubImageCache.Remove(kvp.Key);
                    Cache.AddImageToCache(kvp.Key, DateTime.Now, kvp.Value, clubImageCache);
                }
            }
        }

        /// <summary>
        /// Downloads one logo unless its name is already cached and no forced update is set. The
        /// sprite goes into the shared spritesToCache dictionary that GetClubImages reads after all
        /// requests finish.
        /// </summary>
        private IEnumerator FireOffImageRequest(KeyValuePair<string, string> kvp, Dictionary<string, Cache> clubImageCache, Dictionary<string, Sprite> spritesToCache) {
            bool imageIsCached = clubImageCache.ContainsKey(kvp.Value);

            if (!imageIsCached || forceClubImageUpdate) {
                WWW www = new WWW(kvp.Key);
                www.threadPriority = ThreadPriority.High;
                yield return www;
                if (Helpers.WebRequestSuccessful(www)) {
                    var tempTexture = www.texture;
                    // A failed request adds nothing, so that logo keeps its old cache entry or
                    // stays missing.
                    spritesToCache.Add(kvp.Value, Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f)));
                }
            }
        }

        /// <summary>
        /// Warms the cache without touching any UI image. A download happens when the name is
        /// absent or its entry is more than one day old; for example, an entry stored 36 hours ago
        /// gives TotalDays 1.5 and is refreshed.
        /// </summary>
        public IEnumerator LoadImageIntoCache(string imageUrl, string imageName, Dictionary<string, Cache> imageCache) {
            bool imageIsCached = imageCache.ContainsKey(imageName);
            bool refreshCache = imageIsCached && (DateTime.Now - imageCache[imageName].dateStored).TotalDays > 1;
            if (!imageIsCached || refreshCache) {
                WWW www = new WWW(imageUrl);
                yield return www;
                if (Helpers.WebRequestSuccessful(www)) {
                    // The 4x4 texture is a placeholder; LoadImageIntoTexture replaces its contents
                    // and resizes it to the downloaded image.
                    Texture2D tempTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                    www.LoadImageIntoTexture(tempTexture);
                    Sprite loadedImage = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f));
                    // Checked again after the download because another coroutine may have cached
                    // the same name meanwhile, and adding a present key would throw.
                    if (imageCache.ContainsKey(imageName)) {
                        Cache.UpdateImageCache(imageName, DateTime.Now, loadedImage, imageCache);
                    } else {
                        Cache.AddImageToCache(imageName, DateTime.Now, loadedImage, imageCache);
                    }
                }
            }
        }
        
        /// <summary>
        /// Shows a cached sprite right away when it is at most one day old; otherwise it downloads,
        /// shows and caches the image. On a GIF URL, a null name or a failed download it shows the
        /// placeholder chosen by imageType.
        /// </summary>
        public IEnumerator LoadImage(string imageUrl, string imageName, Image imageToChange, Dictionary<string, Cache> imageCache, string saveFileName = "", string imageType = "") {
            // GIF URLs are never decoded and a null name cannot be a cache key, so both go
            // straight to the placeholder.
            if (imageUrl.EndsWith(".gif") || imageName == null) {
                LoadDefaultImage(imageType, imageToChange);
            } else {
                bool imageIsCached = imageCache.ContainsKey(imageName);
                bool refreshCache = imageIsCached && (DateTime.Now - imageCache[imageName].dateStored).TotalDays > 1;
                if (imageIsCached && !refreshCache) {
                    imageToChange.sprite = imageCache[imageName].sprite;
                } else {
                    // Hidden so the old or empty sprite doesn't show while the request runs.
                    imageToChange.enabled = false;
                    WWW www = new WWW(imageUrl);
                    yield return www;
                    // The Image may have been destroyed during the download; Unity's null check
                    // catches that and the result is dropped without caching.
                    if (imageToChange == null) {
                        yield break;
                    }
                    if (!Helpers.WebRequestSuccessful(www)) {
                        LoadDefaultImage(imageType, imageToChange);
                    } else {
                        Texture2D tempTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                        www.LoadImageIntoTexture(tempTexture);
                        imageToChange.sprite = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f));
                        imageToChange.enabled = true;
                        // A stale entry is updated in place. A missing one is added below, and for
                        // a stale one that second check is false.
                        if (refreshCache) {
                            Cache.UpdateImageCache(imageName, DateTime.Now, imageToChange.sprite, imageCache);
                        }
                        if (!imageCache.ContainsKey(imageName)) {
                            Cache.AddImageToCache(imageName, DateTime.Now, imageToChange.sprite, imageCache);
                        }
                        // Flags that the cache has changed, for whatever code saves images.
                        Game.saveImages = true;
                    }
                }
            }
        }
        /// <summary>
        /// Loads league table logos one after another, with the same cache, one-day refresh and
        /// placeholder rules as LoadImage. It uses the league logo prefix so the placeholder is
        /// always the missing-club sprite.
        /// </summary>
        public IEnumerator GetLeagueTableImages(List<LeagueTablesScreen.LeagueImageRequest> imageRequests, Dictionary<string, Cache> imageCache, string saveFileName) {
            for (int i = 0; i < imageRequests.Count; i++) {
                string imageName = imageRequests[i].filename;
                string imageUrl = imageRequests[i].fileURL;
                Image imageToChange = imageRequests[i].image;
                    if (imageUrl.EndsWith(".gif")) {
                        LoadDefaultImage("https://images.example/images/logos/leagues/", imageToChange);
                    } else {
                    bool imageIsCached = imageCache.ContainsKey(imageName);
                    bool refreshCache = imageIsCached && (DateTime.Now - imageCache[imageName].dateStored).TotalDays > 1;
                    if (imageIsCached && !refreshCache) {
                        imageToChange.sprite = imageCache[imageName].sprite;
                    } else {
                        imageToChange.enabled = false;
                            WWW www = new WWW(imageUrl);
                            yield return www;
                            // A destroyed Image ends the whole coroutine, so the requests after it
                            // in the list are not processed either.
                            if (imageToChange == null) {
                            yield break;
                                }
                            if (!Helpers.WebRequestSuccessful(www)) {
                            LoadDefaultImage("https://images.example/images/logos/leagues/", imageToChange);
                                } else {
                                var tempTexture = www.texture;
                            imageToChange.sprite = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f));
                            imageToChange.enabled = true;
                            if (refreshCache) {
                                Cache.UpdateImageCache(imageName, DateTime.Now, imageToChange.sprite, imageCache);
                            }
                            if (!imageCache.ContainsKey(imageName)) {
                                Cache.AddImageToCache(imageName, DateTime.Now, imageToChange.sprite, imageCache);
                            }
                        }
                    }
                }
                // Waiting for the end of the frame after each request spreads the UI updates over
                // frames, one image per frame.
                yield return new WaitForEndOfFrame();
            }
                try {
            } catch (Exception) {
                // do nothing
            }           
        }

        /// <summary>
        /// Reads only the stadium section, at index 12, of the bundled name pack, using the same
        /// format and ID mapping as ProcessNamePackData.
        /// </summary>
        public void LoadStadiumsFromNamePack() {
            var namepack = Resources.Load<TextAsset>("NamePack-2019-04");
            string namePackString = namepack.ToString();
            // Sections are split on 0x01, records within a section on 0x02, and fields within a
            // record on 0x03.
            string[] namePackSections = namePackString.Split('\x01');
            
            if (namePackSections.Length > 12) {
                string[] stadiumDataSections = namePackSections[12].Split('\x02');

                for (int i = 0; i < stadiumDataSections.Length; i++) {
                    string[] stadiumData = stadiumDataSections[i].Split('\x03');
                    // Field 0 is the pack's stadium ID. It goes through g_StadiumDataIDLookup to
                    // the internal key, and records whose ID is unknown are skipped. int.Parse
                    // throws on a non-numeric field.
                    if (g_StadiumDataIDLookup.ContainsKey(int.Parse(stadiumData[0]))) {
                        int stadiumID = g_StadiumDataIDLookup[int.Parse(stadiumData[0])];
                        if (g_StadiumData.ContainsKey(stadiumID)) {
                            g_StadiumData[stadiumID].LoadNamePack(stadiumData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the name pack bundled in Resources and marks pack 16 as the current one before
        /// parsing it.
        /// </summary>
        public void LoadNamePackFromResources() {
            CurrentNamePackID = 16;
            CurrentNamePackName = "Ultra World Pack";

            var namepack = Resources.Load<TextAsset>("NamePack-2019-04");
            string namePackString = namepack.ToString();
            ProcessNamePackData(namePackString);
        }

        /// <summary>
        /// Applies a name pack to the global tables. Sections 0 to 3 hold players, clubs, leagues
        /// and cups, 8 to 11 hold image base URLs for players, clubs, leagues and cups, and 12
        /// holds stadiums. Optional sections are read only when the array is long enough.
        /// </summary>
        public void ProcessNamePackData(string data) {
            string[] namePackSections = data.Split('\x01');
            // With fewer than two sections nothing is changed, because sections 0 and 1 are read
            // without a length check below.
            if (namePackSections.Length < 2) {
                LogConsole("ERROR - Did not get enough sections of data");
            } else {
                LogConsole("Got " + namePackSections.Length + " name pack data sections");
                // player images url is in 8th position of array
                if (namePackSections.Length > 8) {
                    NamePackPlayerImageURL = namePackSections[8];
                }
                // club images url is in 9th position of array
                if (namePackSections.Length > 9) {
                    NamePackClubImageURL = namePackSections[9];
                }
                // league images url is in 10th position of array
                if (namePackSections.Length > 10) {
                    NamePackLeagueImageURL = namePackSections[10];
                }
                // cup images url is in 11th position of array
                if (namePackSections.Length > 11) {
                    NamePackCupImageURL = namePackSections[11];
                }
                string[] playerDataSections = namePackSections[0].Split('\x02');
                // A section with no record separator is taken as empty and generic names are used.
                // An empty section splits into one empty string, so Length is 1 and the fallback
                // runs.
                if (playerDataSections.Length > 1) {
                    for (int i = 0; i < playerDataSections.Length; i++) {
                        string[] playerData = playerDataSections[i].Split('\x03');
                        // Each record's first field is the pack's player ID, mapped to the
                        // internal key by g_playerDataIDLookup; records for unknown players are
                        // skipped.
                        if (g_playerDataIDLookup.ContainsKey(int.Parse(playerData[0]))) {
                            int playerID = g_playerDataIDLookup[int.Parse(playerData[0])];
                            if (g_PlayerData.ContainsKey(playerID)) {
                                g_PlayerData[playerID].LoadNamePack(playerData);
                            }
                        }
                    }
                } else {
                    // Fallback example: a player with PlayerDataID 1234 becomes forename "Player"
                    // and surname "1234", with no photo file name.
                    foreach (int playerID in g_PlayerData.Keys) {
                        g_PlayerData[playerID].Forename = "Player";
                        g_PlayerData[playerID].Surname = g_PlayerData[playerID].PlayerDataID.ToString();
                        g_PlayerData[playerID].PhotoFileName = null;
                    }
                }


                string[] clubDataSections = namePackSections[1].Split('\x02');
                if (clubDataSections.Length > 1) {
                    for (int i = 0; i < clubDataSections.Length; i++) {
                        string[] clubData = clubDataSections[i].Split('\x03');
                        // Club IDs are parsed as short to match g_ClubDataIDLookup's key type, so
                        // a value outside the short range throws.
                        if (g_ClubDataIDLookup.ContainsKey(short.Parse(clubData[0]))) {
                            short clubIndex = g_ClubDataIDLookup[short.Parse(clubData[0])];
                            if (g_ClubData.ContainsKey(clubIndex)) {
                                g_ClubData[clubIndex].LoadNamePack(clubData);
                            }
                        }
                    }
                } else {
                    // Fallback example: ClubDataID 57 gives the name "Club 57" and no logo file
                    // name.
                    foreach (short clubID in g_ClubData.Keys) {
                        g_ClubData[clubID].Name = "Club " + g_ClubData[clubID].ClubDataID.ToString();
                        g_ClubData[clubID].LogoFilename = null;
                    }
                }
                if (namePackSections.Length > 2) {
                    string[] leagueDataSections = namePackSections[2].Split('\x02');

                    if (leagueDataSections.Length > 1) {
                        for (int i = 0; i < leagueDataSections.Length; i++) {
                            string[] leagueData = leagueDataSections[i].Split('\x03');
                            // League records with fewer than two fields are skipped. A league ID
                            // is used directly as the g_LeagueData key, with no lookup table.
                            if (leagueData.Length > 1) {
                                if (g_LeagueData.ContainsKey(int.Parse(leagueData[0]))) {
                                    g_LeagueData[int.Parse(leagueData[0])].LoadNamePack(leagueData);
                                }
                            }
                        }
                    } else {
                        foreach (var l in g_LeagueData) {
                            // Fallback names are built from the association's nationality, the
                            // translated word for league and the division number.
                            string nationality = CountryData.GetNationality(l.Value.AssociationID);
                            int key = l.Key;
                            g_LeagueData[key].Name = nationality + " " + Translation.GetText("league") + " " + l.Value.Division;
                            g_LeagueData[key].PhotoFilename = string.Empty;
                        }
                    }
                }

                if (namePackSections.Length > 12) {
                    string[] stadiumDataSections = namePackSections[12].Split('\x02');

                    if (stadiumDataSections.Length > 1) {
                        for (int i = 0; i < stadiumDataSections.Length; i++) {
                            string[] stadiumData = stadiumDataSections[i].Split('\x03');
                            if (g_StadiumDataIDLookup.ContainsKey(int.Parse(stadiumData[0]))) {
                                int stadiumID = g_StadiumDataIDLookup[int.Parse(stadiumData[0])];
                                if (g_StadiumData.ContainsKey(stadiumID)) {
                                    g_StadiumData[stadiumID].LoadNamePack(stadiumData);
                                }
                            }
                        }
                    }
                }

                if (namePackSections.Length > 3) {
                    string[] cupDataSections = namePackSections[3].Split('\x02');

                    if (cupDataSections.Length > 1) {
                        for (int i = 0; i < cupDataSections.Length; i++) {
                            string[] cupData = cupDataSections[i].Split('\x03');
                            // Cup IDs are looked up in CUP_DATA_ID_MAP, which gives a competition
                            // ID, a rating and a type. Domestic cups are indexed by ID and rating
                            // in g_CupData, continental ones by the ID parsed as an int; other
                            // types are ignored.
                            if (Constants.CUP_DATA_ID_MAP.ContainsKey(byte.Parse(cupData[0]))) {
                                CupTypeData cupTypeData = Constants.CUP_DATA_ID_MAP[byte.Parse(cupData[0])];
                                string cupID = cupTypeData.id;
                                int cupRating = cupTypeData.rating;
                                switch (cupTypeData.typeId) {
                                    case CupTypeID.DomesticCup:
                                        g_CupData[cupID][cupRating].LoadNamePack(cupData);
                                        break;
                                    case CupTypeID.ContinentalCup:
                                        g_continentalCompetitions[int.Parse(cupID)].LoadNamePack(cupData);
                                        break;
                                }
                            }
                        }
                    } else {
                        // Fallback domestic names use the country's nationality; slot 0 gets the
                        // translated word for cup and every other non-null slot the word for
                        // shield.
                        foreach (var c in g_CupData) {
                            string nationality = CountryData.getCountryDataFromCode(c.Key).Nationality;
                            for (int i = 0; i < c.Value.Length; i++) {
                                if (c.Value[i] != null) {
                                    c.Value[i].Name = i == 0 ? nationality + " " + Translation.GetText("cup") : nationality + " " + Translation.GetText("shield");
                                    c.Value[i].LogoFilename = string.Empty;
                                }
                            }
                        }

                        // Continental competition with key 1 is named as a shield and every other
                        // key as a cup.
                        foreach (var c in g_continentalCompetitions) {
                            int key = c.Key;
                            switch (key) {
                                case 1:
                                    c.Value.name = Translation.GetText("continental") + " " + Translation.GetText("shield");
                                    break;
                                default:
                                    c.Value.name = Translation.GetText("continental") + " " + Translation.GetText("cup");
                                    break;
                            }
                            c.Value.LogoFilename = string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces every name from a pack with a generic one and clears image file names, then
        /// marks no pack as loaded with ID -1 and the translated no-data-pack name.
        /// </summary>
        public void UnloadDataPack() {
            foreach (int playerID in g_PlayerData.Keys) {
                g_PlayerData[playerID].Forename = "Player";
                g_PlayerData[playerID].Surname = g_PlayerData[playerID].PlayerDataID.ToString();
                g_PlayerData[playerID].PhotoFileName = string.Empty;
            }

            foreach (short clubID in g_ClubData.Keys) {
                g_ClubData[clubID].Name = "Club " + g_ClubData[clubID].ClubDataID.ToString();
                g_ClubData[clubID].LogoFilename = string.Empty;
            }

            foreach (int leagueID in g_LeagueData.Keys) {
                g_LeagueData[leagueID].Name = "League " + leagueID.ToString();
                g_LeagueData[leagueID].PhotoFilename = string.Empty;
            }

            foreach (var c in g_CupData) {
                string nationality = CountryData.getCountryDataFromCode(c.Key).Nationality;
                for (int i = 0; i < c.Value.Length; i++) {
                    if (c.Value[i] != null) {
                        // Domestic names carry their slot index, for example "cup 1" when the
                        // translated word is "cup".
                        c.Value[i].Name = Translation.GetText("cup") + " " + i;
                        c.Value[i].LogoFilename = string.Empty;
                    }
                }
            }

            // Continental competitions are numbered from 1 in the dictionary's enumeration order,
            // not by key.
            int continetalCompCounter = 1;
            foreach (var c in g_continentalCompetitions) {
                c.Value.name = Translation.GetText("continental") + " " + continetalCompCounter;
                c.Value.LogoFilename = string.Empty;
                continetalCompCounter++;
            }
            CurrentNamePackName = Translation.GetText("no-data-pack");
            CurrentNamePackID = -1;
        }

        /// <summary>
        /// Switches to the chosen name pack when it differs from the current one or a reload is
        /// forced, saves the choice in PlayerPrefs, sends it to the server, and closes all modals
        /// in every case.
        /// </summary>
        public void ChangeNamePack(int packID, string packName) {
            // A forced reload applies only while hasdatapackchanged is missing or 0, and only for
            // the matching customer country code or app identifier; once the flag is set to 1
            // later switches load only on a change of ID.
            bool forceNamePackLoad = (CustomerCountryCode == "DE" || Application.identifier.Contains("com.jallevik.sm2018")) && (!PlayerPrefs.HasKey("hasdatapackchanged") || PlayerPrefs.GetInt("hasdatapackchanged") == 0);

            // This records the chosen pack in PlayerPrefs, after the hasdatapackchanged check
            // above has been read.
            SendDatapackChangedFlagToDB(packID);

            // Web loads finish asynchronously, so CurrentNamePackID may still hold the old ID
            // right after this call, until GetNamePackDataFromURL sets it.
            if (packID != CurrentNamePackID || forceNamePackLoad) {

                // An empty name leaves the saved PlayerPrefs pack name unchanged.
                if (packName != string.Empty) {
                    PlayerPrefs.SetString("namepackname", packName);
                }

                // Pack 16 is bundled in Resources, but for the matching customer country code it
                // is still downloaded from the web.
                if (packID == 16) {
                    // default name pack from resources
                    if (CustomerCountryCode == "DE") {
                        // loading of new name pack is required for DE aka forced name pack
                        LoadNamePackFromWeb(packID, packName);
                    } else {
                        LoadNamePackFromResources();
                    }
                } else {
                    LoadNamePackFromWeb(packID, packName);
                }
                // The flag and selected ID are stored before any web download has finished, so
                // they do not show whether the pack actually loaded.
                PlayerPrefs.SetInt("hasdatapackchanged", 1);
                PlayerPrefs.SetInt("selectednamepackid", packID);

                AjaxRequest ajax = gameObject.AddComponent<AjaxRequest>();
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("action", "setdatapack");
                dict.Add("custid", PlayerPrefs.GetString("prefservercid"));
                dict.Add("datapackid", packID.ToString());

                this.DatabaseNamePackID = packID;

                // The server response is ignored, so a failed post leaves the local selection
                // unchanged.
                ajax.Post(dict, delegate (WWW response) {
                    return;
                });
            }

            ModalController.Instance().CloseAllModals();
        }

        /// <summary>
        /// Sets hasdatapackchanged to 1, stores the selected pack ID and DatabaseNamePackID, and
        /// posts a setdatapack action with the saved customer ID; the response is ignored.
        /// </summary>
        public void SendDatapackChangedFlagToDB(int packID) {

            PlayerPrefs.SetInt("hasdatapackchanged", 1);
            PlayerPrefs.SetInt("selectednamepackid", packID);

            AjaxRequest ajax = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("action", "setdatapack");
            dict.Add("custid", PlayerPrefs.GetString("prefservercid"));
            dict.Add("datapackid", packID.ToString());

            instance.DatabaseNamePackID = packID;

            ajax.Post(dict, delegate (WWW response) {
                return;
            });
        }

        /// <summary>
        /// Starts the two-step download: the packid request returns JSON naming the pack file,
        /// which is then fetched and parsed by the coroutines below.
        /// </summary>
        public void LoadNamePackFromWeb(int packID, string packName) {
            string namePackUrl = "https://namepacks.example/sp-name-pack-download.php?packid=" + packID;
            WWW ajax = new WWW(namePackUrl);
            instance.StartCoroutine(GetNamePackUrlJson(ajax, packID, packName));
        }

        IEnumerator GetNamePackUrlJson(WWW response, int packID, string packName) {
            yield return response;
            string packFilenameJSON = response.text;

            var parsedJson = JSON.Parse(packFilenameJSON);
            string packFilename = ((string)parsedJson["filename"]).Replace("//", "https://");
            Debug.Log("Download name pack from: " + packFilename);
            WWW ajax = new WWW(packFilename);
            instance.StartCoroutine(GetNamePackDataFromURL(ajax, packID, packName));
        }

        /// <summary>
        /// Waits for the pack file, decodes its bytes as UTF-8 and applies it. A failed request
        /// leaves the tables and the current pack ID unchanged.
        /// </summary>
        IEnumerator GetNamePackDataFromURL(WWW response, int packID, string packName) {
            yield return response;
            if (!Helpers.WebRequestSuccessful(response)) {
                yield break;
            }
            string namePack = Encoding.UTF8.GetString(response.bytes);
            ProcessNamePackData(namePack);
            // The current ID is set only after the data is applied, so it names a pack that has
            // actually been processed.
            CurrentNamePackID = packID;
            if (packName != string.Empty) {
                CurrentNamePackName = packName;
            }
        }

        /// <summary>
        /// Replaces every global data table and ID lookup with an empty one and resets the
        /// next-index counters to 0. Lookups are cleared along with their tables so no ID can point
        /// at a missing entry.
        /// </summary>
        private void ClearStaticData() {
            g_continental_seasonlog = new List<ContinentalSeasonLogDictionary>();
            g_CupData = new Dictionary<string, CupData[]>();
            g_LeagueData = new Dictionary<int, LeagueData>();
            g_ClubDataLastClubIndex = 0;
            g_ClubData = new Dictionary<short, Club>();
            g_ClubDataIDLookup = new Dictionary<short, short>();
            g_clubdata_transferlist = new Dictionary<int, ListInt>();
            g_StadiumData = new Dictionary<int, StadiumData>();
            g_StadiumDataIDLookup = new Dictionary<int, int>();
            g_ManagerData = new Dictionary<int, ManagerData>();
            g_PlayerData = new Dictionary<int, PlayerData>();
            g_playerDataIDLookup = new Dictionary<int, int>();
            g_PlayerData_NextPlayerID = 0;
            g_ClubPlayer = new Dictionary<short, ClubPlayer>();
            g_playerclub = new Dictionary<int, short>();
        }
    }
}
