/*
 * Sends form POSTs to the game server and passes the finished WWW to a callback. Post adds
 * platform, version, build and app identifier fields (plus any stored platform ID) to the caller's
 * dictionary, builds a form and starts WaitForPostRequest on Game.instance, so the coroutine runs
 * on that object. On a network error, HandleSpecificError decides by action whether to show a
 * toast and whether to call back. On success, the JSON reply either ends processing silently or
 * updates the stored session ID before the callback runs.
 */
using System;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

namespace cyberio {
  /// <summary>
  /// Callback types for requests; Post uses the WWW one.
  /// </summary>
  public delegate void AjaxRequestCallback (string response);
  public delegate void AjaxRequestWWWCallback (WWW response);
  
  public class AjaxRequest : MonoBehaviour {
    private int requestAttempts = 0;

    public void Sync(int credits, Action<bool> callback) {
    }

    public void Post(Dictionary<string, string> postData, AjaxRequestWWWCallback callback) {
      // Requests are sent only while requestAttempts is below 2; a successful reply resets it to
      // 0.
      if (requestAttempts < 2) {
        // Post KEYS : platform, version(optional), object, action, parameters/other
        if (Application.platform == RuntimePlatform.Android) {
          // Keys are added with Dictionary.Add, which throws if the caller already set platform,
          // version, buildversion or applicationidentifier; only platformid is checked first.
          postData.Add("platform", "1");
          postData.Add("version", Application.version);
        } else if(Application.platform == RuntimePlatform.IPhonePlayer) {
          postData.Add("platform", "2");
          postData.Add("version", Application.version);
        } else {
          // Other runtimes use the asset bundle build type. For example, an editor set to "iOS"
          // sends 3, not the 2 sent by an iPhone player.
          postData.Add("platform", GetBuildTargetString());
          postData.Add("version", Application.version);

        }

        if (PlayerPrefs.HasKey("prefserverplatcid") && !postData.ContainsKey("platformid")) {
          postData.Add("platformid", PlayerPrefs.GetString("prefserverplatcid"));
        }

        postData.Add("buildversion", Application.version);
        postData.Add("applicationidentifier", Application.identifier);

        WWWForm form = new WWWForm();
        foreach(KeyValuePair<string,string> kvp in postData) {
          form.AddField(kvp.Key, kvp.Value);
        }

        WWW response = new WWW(Uri.EscapeUriString("https://www.game-server.example/sp-ajax19.php"), form);
        Game.instance.StartCoroutine(WaitForPostRequest(response, postData, callback));  
      }
    }

    string GetBuildTargetString () {
      switch (Constants.ASSET_BUNDLE_BUILD_TYPE) {
      case "Android":
        return "1";
      case "iOS":
        return "3";
      case "StandAlone":
      default:
        return "4";
      }
    }

    void HandleSpecificError (Dictionary<string, string> postData, AjaxRequestWWWCallback callback, WWW response) {
      UI.GetInstance().HideGenericLoading();

      // When the request has no action, hiding the loader is all that happens. Login and data
      // actions get a toast, set the initial-failure flag and still receive the failed response.
      // Other actions get a toast, and only getcloudmeta also receives its callback.
      if (postData.ContainsKey("action")) {
        string action = postData["action"];
        switch (action) {
        case "spdata":
        case "getuser":
        case "getguest":
        case "authenticate":
          Helpers.ShowToast(Translation.GetText("error-server"));
          Game.HasInitialAjaxFailes = true;
          callback (response);
          break;
        default: // for other ajax calls
          if (action == "sync" && postData["productname"] == "scoutreport") {
            Scouting.HandleBuyFinishReportError (postData["reportid"]);
          } 
          if (action == "getcloudmeta") {
            callback(response);
          }
          Helpers.ShowToast(Translation.GetText("error-server"));
          break;
        }
      }
    }

    IEnumerator WaitForPostRequest(WWW response, Dictionary<string, string> postData, AjaxRequestWWWCallback callback) {
      // Waits until the WWW request has finished.
      yield return response;

      bool hasErrors = (response.error != null);
     
      if (hasErrors) {
        HandleSpecificError (postData, callback, response);
      } else {
        requestAttempts = 0;
        JSONNode o = JSON.Parse(response.text);
        // Replies flagging maintenance or a required version end the coroutine without calling
        // back.
        if (o ["MaintenanceMode"] != null) {
          yield break;
        }

        if (o ["RequiredVersion"] != null) {
          yield break;
        }

        JSONNode sessionIDNode = o ["SessionID"];
        // The session ID is stored when present and deleted otherwise; the callback runs in both
        // cases.
        if (sessionIDNode != null) {
          PlayerPrefs.SetString ("prefssessionid", sessionIDNode);
          callback(response);
        } else {
          PlayerPrefs.DeleteKey("prefssessionid");
          GameObject sceneManager = GameObject.Find("SceneManager");
          callback(response);
        }

      }
    }
  }
}
