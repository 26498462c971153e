/*
 * Builds the Facebook connect pop-up and runs the sign-in chain behind its button. The prefab is
 * loaded from Resources and shown through DisplayModal, then its text fields are filled with
 * translated strings. The button's click starts a chain of callbacks: Facebook login, then an
 * email request, then either the login reward or recording the ID, then closing the modal. The
 * static dictionaries are shared by every ModalController instance and keep their contents across
 * scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace cyberio
{
    // Manages all pop-ups.

    public partial class ModalController : MonoBehaviour
    {

        /// <summary>
        /// Static string-to-string map from a string key to an image URL, shared by all instances
        /// for the lifetime of the app.
        /// </summary>
        public static Dictionary<string,string> facebookImageUrl = new Dictionary<string, string>();
        public static Dictionary<string,string> facebookName = new Dictionary<string, string>();
        /// <summary>
        /// Holds loaded Sprite objects under the same kind of string key as the two maps above.
        /// </summary>
        public static Dictionary<string,Sprite> facebookImageSprites = new Dictionary<string, Sprite>();

        /// <summary>
        /// Reads the stored previous ID when the modal opens, so the value tested after login is
        /// the one from that moment, captured by the closures below.
        /// </summary>
        public void ConnectToFacebookModal()
        {
            GameObject InitModalPrefab = null;
            InitModalPrefab = Resources.Load<GameObject>("Modals/FacebookConnectModal");
            // DisplayModal receives the translated "facebook-connect" text alongside the prefab
            // and can return null, which is checked below.
            GameObject fbModal = DisplayModal(InitModalPrefab, Translation.GetText("facebook-connect"));

            // prefpreviousfacebookid is the storage location of the variable
            string previousFacebookID = PlayerPrefs.GetString("prefpreviousfacebookid");
            Game game = Game.instance;

            // Without a displayed modal nothing is filled and no button is wired.
            if (fbModal == null)
                return;

            // Fill in text
            fbModal.transform.Find("TopPanel/Text").GetComponent<Text>().text = string.Empty;
            GameObject fbModalPanel = fbModal.transform.Find("BottomPanel").gameObject;
            // The template replacement maps the "Facebook" key to the literal word, and the same
            // result is used for the button label and the panel title.
            fbModalPanel.transform.Find("FacebookConnect/Text").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("connect-to-facebook")
                    , new Dictionary<string, string>() { { "Facebook", "Facebook" } });
            fbModalPanel.transform.Find("Title").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("connect-to-facebook")
                    , new Dictionary<string, string>() { { "Facebook", "Facebook" } });
            fbModalPanel.transform.Find("BenefitsPanel/Box1/Title").GetComponent<Text>().text = "1 x " + Translation.GetText("save-game-slots");
            // The integer 100 becomes text through string concatenation, giving for example "100
            // credits".
            fbModalPanel.transform.Find("BenefitsPanel/Box2/Title").GetComponent<Text>().text = 100 + " " + Translation.GetText("upgrades-sm-credits");
            fbModalPanel.transform.Find("BenefitsPanel/Box3/Title").GetComponent<Text>().text = Translation.GetText("friends-leaderboard");
            fbModalPanel.transform.Find("BenefitsPanel/Box4/Title").GetComponent<Text>().text = Translation.GetText("open-gift") + " / " + Translation.GetText("send-gift");

            // Connect button
            Button fbConnect = fbModalPanel.transform.Find("FacebookConnect").GetComponent<Button>();
            // Clearing first means a click runs only the handler added next, not any listener
            // already on the button.
            fbConnect.onClick.RemoveAllListeners();
            fbConnect.onClick.AddListener(delegate
            {
                // If login fails the callback does nothing, so the modal stays open for another
                // attempt.
                FacebookManager.FacebookLogin(delegate(bool loginSuccess, object loginResult)
                {
                    if (loginSuccess)
                    {
                        FacebookManager.GetEmailAddress(delegate(bool emailSuccess, object emailResult)
                        {
                            // The email response is read as an IGraphResult and its
                            // ResultDictionary is checked for an "email" key.
                            var result = (IGraphResult)emailResult;
                            var resultDictionary = result.ResultDictionary;
                            string facebookEmailAddress = string.Empty;
                            // Passed as 1 or 0 together with the email string, so the callee can
                            // tell a missing email from a present one.
                            int facebookHasEmailAddress;

                            // Check for the full email address
                            if (resultDictionary.ContainsKey("email"))
                            {
                                facebookEmailAddress = resultDictionary["email"] as string;
                                facebookHasEmailAddress = 1;
                            }
                            else
                            {
                                facebookEmailAddress = string.Empty;
                                facebookHasEmailAddress = 0;
                            }

                            // Only the exact string "0" takes the reward path; any other value,
                            // including the empty string PlayerPrefs returns for a missing key,
                            // records the ID instead.
                            if (previousFacebookID == "0")
                            {
                                //award facebook login reward if they haven't logged in before
                                FacebookManager.AwardFacebookLoginReward(facebookEmailAddress, facebookHasEmailAddress);
                                // The modal closes only after the reward or record call, on each
                                // of the two branches.
                                CloseModal();
                            }
                            else
                            {
                                FacebookManager.RecordFacebookID(facebookEmailAddress, facebookHasEmailAddress);
                                CloseModal();
                            }

                        });
                    }
                });
            });
        }

    }
}
