/*
 * Posts a game screenshot to Facebook and loads the player's friend ids for friend replays, all
 * through the Prime31 plugin. Both PostScreenShot and GetFriends first look for the needed
 * permission in the current session and then confirm the session with the server. If either check
 * fails, they record the request in a pending flag (and cache the texture), then start a login.
 * sessionOpenedEvent replays the pending requests once login succeeds, and loginFailedEvent drops
 * them. The static flags are shared with other scripts: they stop repeat posts and overlapping
 * friend loads and tell when friends may be reloaded.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Prime31;


public class FacebookController : MonoBehaviour
{
	/// <summary>
	/// Holds the screenshot while a publish login is in progress, so sessionOpenedEvent can post it
	/// afterwards.
	/// </summary>
	private Texture2D cached_texture;
	private bool is_need_post_screenshot_after_login = false;
	private bool is_need_get_friends_after_login = false;
	
	/// <summary>
	/// A Time.time value: 10 seconds ahead while a friend request runs, 3 minutes ahead once it
	/// answers.
	/// </summary>
	public static float friends_ids_next_loading = 0f;
	/// <summary>
	/// Comma-separated friend ids such as "1,2", with no trailing comma; it keeps its old value
	/// when the friend list comes back empty.
	/// </summary>
	public static string friends_ids = string.Empty;
	/// <summary>
	/// Set before a post is sent and again on success, so later PostScreenShot calls return at
	/// once; every failure path clears it so the player can try again.
	/// </summary>
	public static bool is_already_screen_posting_or_posted = false;
	public static bool is_already_getting_friends = false;

	private string _userId = string.Empty;

	/// <summary>
	/// Callback for postImage. A success is recognised only when the result text contains
	/// "post_id"; any other result or an error clears the posting flag.
	/// </summary>
	void completionHandler( string error, object result )
	{
		Menu.I.LoadingCircle(false);

		if (error != null)
		{
			Main.DebugLogError(error);
			is_already_screen_posting_or_posted = false;

			// The hint is shown only while a race car exists; known network-failure phrases in the
			// error choose the internet message over the generic one.
			if (CarController.I != null)
			{
				Main.allow_to_show_hint_on_gameover = true;
				if (error.Contains("Unable to resolve host") || error.Contains("Could not reach the desired host") || error.Contains("network connection"))
				{
					CarController.I.ShowHint(Translate.I.DoTranslate("ERROR_INTERNET"), HintType.big, false, false);
				}
				else
				{
					CarController.I.ShowHint(Translate.I.DoTranslate("ERROR_UNKNOWN"), HintType.big, false, false);
				}
			}
		}
		else
		{
			Prime31.Utils.logObject( result );
			if (result.ToString().Contains("post_id")) 
			{
				OnScreenShotPosted();
			}
			else
			{
				is_already_screen_posting_or_posted = false;
			}
		}
	}

	private void Start()
	{
		Menu.I.LoadingCircle(false);
		
		// The plugin is set up here, before any login, post or friend request from this script.
		Prime31.FacebookCombo.init();
	}

	public void LoginForRead()
	{
		var perms = new string[] { "user_friends" };
		Prime31.FacebookCombo.loginWithReadPermissions( perms );
	}

	public void LoginForPublish()
	{
		Menu.I.LoadingCircle(true);
		
		var perms = new string[] { "publish_actions" };
		Prime31.FacebookCombo.loginWithPublishPermissions( perms );
	}
	
	public void Logout()
	{
		Prime31.FacebookCombo.logout();
		// Removing the stored id makes the next sessionOpenedEvent fetch it again through
		// GetUserID.
		PlayerPrefs.DeleteKey("facebook_id");
		PlayerPrefs.DeleteKey("is_fb_saved");
	}
	
	public void PostScreenShot(Texture2D texture)
	{
		if (is_already_screen_posting_or_posted)
		{
			Main.DebugLog("Already posted!");
			return;
		}
		
		// Cleared here because this call either posts now or sets the flag again below.
		is_need_post_screenshot_after_login = false;
		var need_check_session_valid = false;
		
		if (Prime31.FacebookCombo.isSessionValid())
		{
			// Session permissions come back as plain objects and are compared by their string
			// form.
			var current_permisions = (List<object>) Prime31.FacebookCombo.getSessionPermissions();
			foreach (var permission in current_permisions)
			{
				if (permission.ToString() == "publish_actions")
				{
					Menu.I.LoadingCircle(true);
					
					// the session is still valid so all we need to do is publish
					need_check_session_valid = true;
					Prime31.Facebook.instance.checkSessionValidityOnServer((isValid) => {
						Menu.I.LoadingCircle(false);
						Main.DebugLog("Checked session validity on server. Is it valid? " + isValid);
						
						if (isValid)
						{
							Menu.I.LoadingCircle(true, true);
							// Raised before the upload starts, so a second call while this one is
							// in flight returns early.
							is_already_screen_posting_or_posted = true;
							var jpg = texture.EncodeToJPG();
							Prime31.Facebook.instance.postImage(jpg, string.Empty, completionHandler);
						}
						else
						{
							// The server rejected the session: keep the texture and log in again;
							// sessionOpenedEvent posts it afterwards.
							is_need_post_screenshot_after_login = true;
							cached_texture = texture;
							LoginForPublish();
						}
					});
				}
			}
		}
		
		// Reached when there is no session or it lacks publish_actions, so a publish login is
		// needed first.
		if (!need_check_session_valid)
		{
			is_need_post_screenshot_after_login = true;
			cached_texture = texture;
			LoginForPublish();
		}
	}
	
	private void OnScreenShotPosted()
	{
		Menu.I.LoadingCircle(false);
		// Stays true after success, so the same screenshot is not shared twice.
		is_already_screen_posting_or_posted = true;
		
		Main.DebugLog("Screenshot post - OK.");
		if (Screenshoter.I != null)
		{
			Screenshoter.I.ScreenshotSaved(ShareType.to_facebook, string.Empty);
		}
	}

	public void GetFriends()
	{
		// Only one friend request runs at a time; the flag is cleared when the answer comes, on a
		// failed login, or just before sessionOpenedEvent retries.
		if (is_already_getting_friends)
		{
			return;
		}
		
		is_already_getting_friends = true;
		is_need_get_friends_after_login = false;
		friends_ids_next_loading = Time.time + 10f;
		
		var need_check_session_valid = false;
		
		if (Prime31.FacebookCombo.isSessionValid())
		{
			var current_permisions = (List<object>) Prime31.FacebookCombo.getSessionPermissions();
			foreach (var permission in current_permisions)
			{
				if (permission.ToString() == "user_friends")
				{
					need_check_session_valid = true;
					
					if (Menu.I.replay_facebook_login != null)
					{
						Menu.I.replay_facebook_login.SetActive(false);
					}
					
					Prime31.Facebook.instance.checkSessionValidityOnServer((isValid) => {
						Main.DebugLog("Checked session validity on server. Is it valid? " + isValid);
						
						if (isValid)
						{
							Prime31.Facebook.instance.getFriends((error, friends) => {
								// Cleared before the error check, so a failed request still allows
								// the next attempt.
								is_already_getting_friends = false;
								friends_ids_next_loading = Time.time + 3 * 60;
								// Zeroing the level's own reload time lets replay loading use the
								// fresh list straight away.
								if (Main.current_level != null)
									Main.current_level.replay_next_time_loading_friends = 0f;

								if (error != null)
								{
									Main.DebugLogError("Error fetching friends: " + error);
									return;
								}

								if (friends.data.Count > 0)
								{
									// Process results
									friends_ids = string.Empty;
									foreach (var f in friends.data)
									{
										friends_ids += f.id + ",";
									}
									
									// remove last ","
									friends_ids = friends_ids.Remove(friends_ids.Length - 1);
									
									
									Main.DebugLog("friends_ids: " + friends_ids);
								}
								else
								{
									Main.DebugLog("No playble friends in ZD2");
									
									if (Menu.I.replay_text_invite_friends != null)
									{
										Menu.I.replay_text_invite_friends.SetActive(true);
									}
								}

								// Counts finished loads, including empty ones but not errors,
								// which return above.
								ReplayController.loaded_social_count++;

								// Friend replays start only if the map window is open, friend mode
								// is on, a level is set and no friend coroutine is already
								// running.
								if (ReplayController.I != null && WindowGUI.current == Menu.I.w_map && !ReplayController.is_friends_coroutine_working && Main.current_level != null && Menu.replay_is_friends)
								{
									ReplayController.I.LoadReplayFriendsStart();
								}
							});
						}
						else
						{
							// The session was rejected on the server, so keep the request pending
							// and log in again; is_already_getting_friends stays true until
							// sessionOpenedEvent clears it.
							is_need_get_friends_after_login = true;
							LoginForRead();
						}
					});
				}
			}
		}
		
		if (!need_check_session_valid)
		{
			is_need_get_friends_after_login = true;
			LoginForRead();
		}
	}

	public void GetUserID()
	{
		Menu.I.LoadingCircle(true);
		// The id is saved to facebook_id only when the request succeeds with a result; otherwise
		// the key stays empty and the next session open asks again.
		Prime31.Facebook.instance.getMe( ( error, result ) => {
			Menu.I.LoadingCircle(false);
			if (error != null)
			{
				return;
			}
			if (result == null)
			{
				return;
			}
			_userId = result.id;
			
			PlayerPrefs.SetString("facebook_id", result.id);
			Main.DebugLog("me Graph Request finished: ");
			Main.DebugLog(result);
		});
	}
	

	#region event listening

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable means login results reach this object only
	/// while it is enabled.
	/// </summary>
	void OnEnable()
	{
		// Listen to the login events
		FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
		FacebookManager.loginFailedEvent += loginFailedEvent;
	}

	void OnDisable()
	{
		// Remove all the listeners
		FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
		FacebookManager.loginFailedEvent -= loginFailedEvent;
	}
	
	/// <summary>
	/// Runs after any successful login. It fetches the user id if none is stored, then replays a
	/// pending screenshot post, then a pending friend load.
	/// </summary>
	private void sessionOpenedEvent()
	{
		Main.DebugLog("Successfully logged in to Facebook.");
		
		if (Menu.I != null)
		{
			Menu.I.FacebookToggle(false);
		}
		
		Menu.I.LoadingCircle(false);

		if (!PlayerPrefs.HasKey("facebook_id") || PlayerPrefs.GetString("facebook_id") == string.Empty)
		{
			GetUserID();
		}
		
		if (is_need_post_screenshot_after_login && cached_texture != null)
		{
			Main.DebugLog("is_need_post_screenshot_after_login");
			PostScreenShot(cached_texture);
		}
		
		if (is_need_get_friends_after_login)
		{
			Main.DebugLog("is_need_get_friends_after_login");
			// GetFriends left this flag set when it started the login, so it has to be cleared or
			// the retry would return at once.
			is_already_getting_friends = false;
			GetFriends();
		}
	}


	private void loginFailedEvent(P31Error error)
	{
		Main.DebugLog("Facebook login failed: " + error);
		
		if (Menu.I != null)
		{
			Menu.I.FacebookToggle(false);
		}
		
		Menu.I.LoadingCircle(false);
		
		// Dropping the pending flags means a later successful login will not post the cached
		// screenshot or fetch friends on its own.
		is_need_get_friends_after_login = false;
		is_need_post_screenshot_after_login = false;
		is_already_getting_friends = false;
	}
	
	private void facebokDialogCompleted()
	{
		Main.DebugLog("facebokDialogCompleted");
	}
	
	#endregion

}
