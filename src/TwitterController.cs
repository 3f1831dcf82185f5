/*
 * Posts a screenshot with Screenshoter.social_text to Twitter through the Prime31 plugin. If the
 * player is logged in, PostScreenShot sends the post at once. Otherwise it caches the texture,
 * marks a pending post and opens login, and loginSucceeded then calls PostScreenShot again. Plugin
 * events subscribed in OnEnable handle the outcome: a finished request marks the post done and
 * notifies Screenshoter, while a failed one clears the flag and shows a translated error hint.
 */
using System;
using UnityEngine;
using Prime31;


public class TwitterController : MonoBehaviour
{
	/// <summary>
	/// Static, so it blocks further posts from any instance. It is set when a post is sent, stays
	/// true after success, and is cleared only by a failed request.
	/// </summary>
	public static bool is_already_screen_posting_or_posted = false;
	bool is_need_post_screenshot_after_login;
	Texture2D cached_texture;

	void Start()
	{
		Menu.I.LoadingCircle(false, false);
		// The plugin must be initialised with the consumer key and secret before any login or
		// post.
		TwitterCombo.init( "YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET" );
	}

	public void Login()
	{
		Menu.I.LoadingCircle(true, false);
		TwitterCombo.showLoginDialog();
	}

	public void Logout()
	{
		TwitterCombo.logout();
	}

	public void PostScreenShot(Texture2D texture)
	{
		if (is_already_screen_posting_or_posted)
		{
			Main.DebugLog("Already posted!");
			return;
		}

		// Cleared first so that a pending flag left by an earlier attempt cannot trigger a repost.
		is_need_post_screenshot_after_login = false;

		if (TwitterCombo.isLoggedIn())
		{
			// tweet with Image!
			byte[] jpg_data = texture.EncodeToJPG();
			// Set before sending, so a second tap while the request is in flight returns early.
			is_already_screen_posting_or_posted = true;
			Menu.I.LoadingCircle(true, true);
			TwitterAndroid.postStatusUpdate(Screenshoter.social_text, jpg_data);
		}
		else
		{
			// loginSucceeded posts the cached texture; loginFailed clears this flag.
			is_need_post_screenshot_after_login = true;
			cached_texture = texture;

			Login();
		}
	}

	void OnScreenShotPosted()
	{
		Menu.I.LoadingCircle(false, false);
		is_already_screen_posting_or_posted = true;
		if (Screenshoter.I != null)
			Screenshoter.I.ScreenshotSaved(ShareType.to_twitter, string.Empty);
	}

	void OnEnable()
	{
		// Listen to all Twitter events
		TwitterManager.twitterInitializedEvent += twitterInitializedEvent;
		TwitterManager.loginSucceededEvent += loginSucceeded;
		TwitterManager.loginFailedEvent += loginFailed;
		TwitterManager.requestDidFinishEvent += requestDidFinishEvent;
		TwitterManager.requestDidFailEvent += requestDidFailEvent;
	}


	void OnDisable()
	{
		// Remove all event handlers
		TwitterManager.twitterInitializedEvent -= twitterInitializedEvent;
		TwitterManager.loginSucceededEvent -= loginSucceeded;
		TwitterManager.loginFailedEvent -= loginFailed;
		TwitterManager.requestDidFinishEvent -= requestDidFinishEvent;
		TwitterManager.requestDidFailEvent -= requestDidFailEvent;
	}

	void twitterInitializedEvent()
	{
		Main.DebugLog("twitterInitializedEvent");
	}

	void loginSucceeded(string username)
	{
		Menu.I.LoadingCircle(false, false);
		if (Menu.I != null)
			Menu.I.TwitterToggle(false);
		// Calling PostScreenShot again now finds the player logged in and sends the cached
		// texture.
		if (is_need_post_screenshot_after_login)
		{
			if (cached_texture != null)
			{
				PostScreenShot(cached_texture);
			}
		}

		Main.DebugLog("Successfully logged in to Twitter: " + username);
	}


	void loginFailed(string error)
	{
		Menu.I.LoadingCircle(false, false);

		if (Menu.I != null)
			Menu.I.TwitterToggle(false);

		is_need_post_screenshot_after_login = false;
		Main.DebugLog("Twitter login failed: " + error);
	}


	void requestDidFailEvent(string error)
	{
        Main.DebugLog("requestDidFailEvent: " + error);

		Menu.I.LoadingCircle(false, false);
		// Clearing the flag lets the player try posting again.
		is_already_screen_posting_or_posted = false;

		if (CarController.I != null)
		{
			Main.allow_to_show_hint_on_gameover = true;
			// Errors containing one of these network phrases, such as "Unable to resolve host",
			// show ERROR_INTERNET; any other error shows ERROR_UNKNOWN.
			if (error.Contains("Unable to resolve host")
				|| error.Contains("Could not reach the desired host")
				|| error.Contains("network connection")
				)
			{
				CarController.I.ShowHint(Translate.I.DoTranslate("ERROR_INTERNET"), HintType.big, false, false);
			}
			else
			{
				CarController.I.ShowHint(Translate.I.DoTranslate("ERROR_UNKNOWN"), HintType.big, false, false);
			}
		}
	}


	void requestDidFinishEvent(object result)
	{
		// A null result is ignored, so the post is not marked done.
		if (result != null)
		{
			Main.DebugLog("requestDidFinishEvent");
			OnScreenShotPosted();
			Utils.logObject( result );
		}
	}

}
