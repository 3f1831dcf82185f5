/*
 * Captures a screenshot either in the garage or at the end of a race, shows it as an animated
 * preview, and passes it on for saving or posting. In the garage, Create hides the photo buttons,
 * waits for the frame to finish, reads the screen into garage_screenshot_final and scales it into
 * screenshot_preview_block. In a race, Create spawns a camera from renderCamera_prefab at the car
 * camera, renders one frame into a reused RenderTexture and destroys that camera. The
 * completion-screen methods then show that RenderTexture, sharing co_animate and complete_last_pos
 * between them. Share needs an earlier Create; without a texture it only logs an error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Screenshoter : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it points at the most recently awakened instance.
	/// </summary>
	public static Screenshoter I;
	/// <summary>
	/// Created on the first race capture at the screen size of that moment, then reused by later
	/// captures rather than rebuilt.
	/// </summary>
	private RenderTexture renderTexture;
	public GameObject renderCamera_prefab;
	public Camera renderCamera;
	public Renderer complete_screenshot_renderer;
	/// <summary>
	/// Holds where the completion preview sat before ShowInCompleteBigPreview centred it, so
	/// HideInComplete can put it back.
	/// </summary>
	private Vector3 complete_last_pos;
	/// <summary>
	/// Set after a race render succeeds, and cleared again by ShowInCompleteSmallPreview and
	/// StopAnimateElement.
	/// </summary>
	public static bool is_already_screenshoted_in_race;

	public Texture2D garage_screenshot_final;
	public GameObject screenshot_preview_block;
	public Renderer screenshot_renderer;
	public GameObject take_photo_back;
	public GameObject take_photo_butt;
	public GameObject zd_logo;

	public IEnumerator co_animate;
	/// <summary>
	/// AnimateElementScale waits this long, then plays the photo sound and turns on the completion
	/// preview renderer that Create hid.
	/// </summary>
	private float additional_delay_animation = 0.7f;


	public static string social_text = "Zombie Derby 2";

	void Awake()
	{
		I = this;
	}


	public void ShowInGarage()
	{
		zd_logo.SetActive(true);
		screenshot_preview_block.SetActive(false);
		take_photo_back.SetActive(true);
		take_photo_butt.SetActive(true);
		Menu.I.w_take_photo.Show();
	}


	public void ShowInCompleteSmallPreview()
	{
		is_already_screenshoted_in_race = false;
		// Height 1.7 with width from the aspect ratio; at 16:9 the width is about 3.02.
		PreviewScaler(complete_screenshot_renderer, 1.7f, renderTexture);

		co_animate = AnimateElementScale(complete_screenshot_renderer.transform, 1.5f, null, additional_delay_animation);
		StartCoroutine(co_animate);
	}

	public void ShowInCompleteBigPreview()
	{
		// Only acts from the normal completion view, so a repeated call cannot overwrite
		// complete_last_pos with the centred position.
		if (Menu.I.complete_main_block.activeSelf == true)
		{
			Menu.I.complete_main_block.SetActive(false);
			complete_last_pos = complete_screenshot_renderer.transform.localPosition;
			Vector3 pos = complete_last_pos;
			pos.y = 0f;
			pos.x = 0f;
			complete_screenshot_renderer.transform.localPosition = pos;
			PreviewScaler(complete_screenshot_renderer, 3.978f, null);

			// Stops the small-preview animation first so two coroutines do not fight over the same
			// scale.
			StopCoroutine(co_animate);
			// The screenshot block is switched on only after this growth animation ends.
			co_animate = AnimateElementScale(complete_screenshot_renderer.transform, 1.5f, Menu.I.complete_screenshot_block);
			StartCoroutine(co_animate);
		}
	}

	public void HideInComplete()
	{
		Menu.I.complete_screenshot_block.SetActive(false);
		Menu.I.complete_main_block.SetActive(true);
		complete_screenshot_renderer.transform.localPosition = complete_last_pos;
		// The small preview animates toward 1.3 × 1.7 = 2.21, so the restored height matches the
		// size it had grown to.
		PreviewScaler(complete_screenshot_renderer, 2.21f, null);
	}

	/// <summary>
	/// Sets the height to _start_y and the width to _start_y × Main.aspect_ratio; a null texture
	/// leaves the material alone, so callers pass null to rescale only.
	/// </summary>
	private void PreviewScaler(Renderer _ren, float _start_y, Texture _texture)
	{
		if (_texture != null)
		{
			_ren.material.mainTexture = _texture;
		}
		Vector3 scale = _ren.transform.localScale;
		scale.y = _start_y;
		scale.x = _start_y * Main.aspect_ratio;
		_ren.transform.localScale = scale;
	}


	public IEnumerator Create()
    {
        // Clears both posting flags so the new picture can be posted again.
        FacebookController.is_already_screen_posting_or_posted = false;
		TwitterController.is_already_screen_posting_or_posted = false;

        // In the garage the photo buttons are hidden so they do not end up in the capture; in a
        // race the old preview is hidden until the delayed animation shows it again.
        if (Menu.is_garage == true)
		{
			zd_logo.SetActive(true);
			take_photo_back.SetActive(false);
			take_photo_butt.SetActive(false);
		}
		else
		{
			complete_screenshot_renderer.gameObject.SetActive(false);
		}

		// ReadPixels must run after the frame is fully drawn, so that the toggles above have taken
		// effect before the screen is read.
		yield return new WaitForEndOfFrame();

		if (Menu.is_garage == true)
		{
			int width = Screen.width;
			int height = Screen.height;
			// Frees the previous capture before a new one is allocated.
			if (garage_screenshot_final != null)
				Destroy(garage_screenshot_final);
			garage_screenshot_final = new Texture2D(width, height, TextureFormat.RGB24, false);
			// Reads from the active render target, which here is the screen.
			garage_screenshot_final.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			// Apply uploads the pixels so the preview material can display them.
			garage_screenshot_final.Apply();

			take_photo_back.SetActive(true);

			yield return new WaitForSeconds(0.5f);
			SoundScript.PlaySound(SoundScript.Photo);
			// Sets height 4.8 and texture together before the preview block is activated.
			PreviewScaler(screenshot_renderer, 4.8f, garage_screenshot_final);
		
			screenshot_preview_block.SetActive(true);
			zd_logo.SetActive(false);


			co_animate = AnimateElementScale(screenshot_renderer.transform, 1f, null, 0f);
			StartCoroutine(co_animate);
		}
		else
		{
		    // Without a car controller nothing is captured and is_already_screenshoted_in_race
		    // stays unchanged.
		    if (CarController.I != null)
		    {
			    GameObject renderCamera_go = Instantiate(renderCamera_prefab, CarController.I.camtrans.position, renderCamera_prefab.transform.rotation);
			    renderCamera = renderCamera_go.GetComponent<Camera>();
			    foreach (Transform trans in renderCamera_go.transform)
			    {
				    // Places the logo child near the top-left corner of the view: 5 units along
				    // the ray through viewport (0,1), then shifted 0.7 down and 0.5 forward in
				    // world axes.
				    if (trans.name == "main_logo")
				    {
					    Ray ray = renderCamera.ViewportPointToRay(new Vector2(0f, 1f));
					    trans.position = ray.origin + ray.direction * 5f + new Vector3(0f, -0.7f, 0.5f);
				    }
			    }

			    if (renderTexture == null)
			    {
				    renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
			    }
			    renderCamera.targetTexture = renderTexture;
			    // Render draws exactly one frame into renderTexture; the camera is then disabled
			    // and destroyed so it never renders again.
			    renderCamera.Render();
			    renderCamera_go.SetActive(false);
			    Destroy(renderCamera_go);

			    is_already_screenshoted_in_race = true;
		    }
		}
	}


	public IEnumerator Share(ShareType share_type)
	{
		Texture2D texture = null;

		if (Menu.is_garage == true)
		{
			texture = garage_screenshot_final;

			if (share_type != ShareType.to_disk)
			{
				if (Translate.I != null)
				{
					// Random.Range with ints excludes the upper bound, so the key is
					// SCREEN_GARAGE_1 to SCREEN_GARAGE_3.
					social_text = Translate.I.DoTranslate("SCREEN_GARAGE_" + Random.Range(1, 3+1));
				}
			}
		}
		else
		{
			if (renderTexture != null)
			{
				// Copies the RenderTexture into a new Texture2D by making it active for ReadPixels
				// and then resetting the active target to null.
				Texture2D gameplay_screenshot_final = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);
				RenderTexture.active = renderTexture;
				gameplay_screenshot_final.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
				RenderTexture.active = null;
				gameplay_screenshot_final.Apply();

				texture = gameplay_screenshot_final;

				if (share_type != ShareType.to_disk)
				{
					if (Translate.I != null)
					{
						// Picks one of SCREEN_GAMEPLAY_1 to SCREEN_GAMEPLAY_5.
						social_text = Translate.I.DoTranslate("SCREEN_GAMEPLAY_" + Random.Range(1, 5+1));
					}
				}
			}
		}

		if (texture != null)
		{
			if (share_type != ShareType.to_disk)
			{
				// Posts are capped at 1280 wide with the ratio kept: 1920×1080 gives a ratio of
				// about 1.778 and a height of 720. Saves to disk keep full size.
				int max_screen_width_size = 1280;
				if (texture != null && texture.width > max_screen_width_size)
				{
					float ratio = (float)texture.width/(float)texture.height;
					TextureScale.Bilinear(texture, max_screen_width_size, (int)(max_screen_width_size/ratio));
				}
			}

			switch (share_type)
			{
				case ShareType.to_disk:
					// The string returned by SaveImageMy is passed through as the path.
					ScreenshotSaved(ShareType.to_disk, ScreenshotManager.SaveImageMy(texture, "Zombie Derby 2", "ZD2"));
					break;
				case ShareType.to_vk:
					break;
				case ShareType.to_facebook:
					if (Menu.I.facebook_controller != null)
					{
						Menu.I.facebook_controller.PostScreenShot(texture);
					}
					break;
				case ShareType.to_twitter:
					if (Menu.I.twitter_controller != null)
					{
						Menu.I.twitter_controller.PostScreenShot(texture);
					}
					break;
				default:
					break;
			}
		}
		else
		{
			Main.DebugLogError("Screenshoter - texture is NULL.");
		}

		// All the work above runs in the first step; this single yield is what makes the method a
		// coroutine.
		yield return null;
	}


	public void ScreenshotSaved(ShareType share_type, string  path)
    {
	    if (CarController.I != null)
	    {
		    // Set before ShowHint so the hint is allowed to appear.
		    Main.allow_to_show_hint_on_gameover = true; // to always show this
		    CarController.I.ShowHint(Translate.I.DoTranslate("SCREENSHOT_SAVED"), HintType.big, false, false);
		    Main.AnalyticsScreenshotPosted(share_type);
	    }
    }


    /// <summary>
    /// Without a delay, scaling starts at once. The loop ends when t reaches 1, and t grows by
    /// deltaTime × speed, so speed 1.5 lasts about 0.67 s and speed 1 about 1 s.
    /// </summary>
    public IEnumerator AnimateElementScale(Transform animate_trans, float speed, GameObject go_for_activate, float _delay = 0f)
    {
	    if (_delay > 0f)
	    {
		    yield return new WaitForSeconds(_delay);
		    SoundScript.PlaySound(SoundScript.Photo);
		    // Activates complete_screenshot_renderer whatever transform is being animated.
		    complete_screenshot_renderer.gameObject.SetActive(true);
	    }

		float t = 0f;
		Vector3 start_scale = animate_trans.localScale;
        while (t < 1f)
        {
	        // Lerps from the current scale each frame, so the scale approaches 1.3× the start
	        // without quite reaching it.
	        float scale_x = Mathf.Lerp(animate_trans.localScale.x, start_scale.x*1.3f, Time.deltaTime * 7f);
	        float scale_y = Mathf.Lerp(animate_trans.localScale.y, start_scale.y*1.3f, Time.deltaTime * 7f);
	        animate_trans.localScale = new Vector3(scale_x, scale_y, start_scale.z);
            yield return null;
            t += Time.deltaTime * speed;
        }

		if (go_for_activate != null)
		{
			go_for_activate.SetActive(true);
		}
	}

	/// <summary>
	/// Stops any running preview animation and clears the race-capture flag.
	/// </summary>
	public void StopAnimateElement()
	{
		is_already_screenshoted_in_race = false;
		if (co_animate != null)
		{
			StopCoroutine(co_animate);
		}
	}
}
