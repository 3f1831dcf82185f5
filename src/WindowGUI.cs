/*
 * Shows a window as the single current one: ShowGUI plays a button sound, hides the previous
 * current window unless told not to, activates this one through show and AfterShowWindow, then
 * sets the back control and overlay from _BackOff.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public partial class WindowGUI : MonoBehaviour {

	public int next_window = 0; // next window after close
 
	public bool is_first_show = true;

	bool is_WebGL()
	{
		return false;
	}

	private Coroutine fast_show_gui_coroutine = null;

	IEnumerator ShowGUI(bool IsHideOtherwindow = true)
	{

		SoundScript.PlaySound (SoundScript.Button) ;
				
		// With IsHideOtherwindow false the previous window stays active, though current still
		// moves here.
		if(current != null )
			{

			if(IsHideOtherwindow)
			{
				current.hide();
			}

		}

		current = this;
		enabled = true;

		show();
		
		is_first_show = false;
		
		
		if(!is_WebGL())
		{
			if(Menu.I.BackOff != null && Menu.I.BK_HK != null)
			{
				
				if(current)
				{						
					// Here current is this window, so its _BackOff picks a transparent overlay
					// with the back control hidden, or opaque black with it shown.
					if(!current._BackOff )
					{				
						Menu.I.BK_HK.GetComponent<Image>().color = new Color(1, 1, 1, 0);	
						Menu.I.BackOff.SetActive(false);
					}
					else
					{
						Menu.I.BK_HK.GetComponent<Image>().color = new Color(0, 0, 0, 1);	
						Menu.I.BackOff.SetActive(true);							
					}					
				}
			}
		}
		
		fast_show_gui_coroutine = null;
		
		yield return null;
	}
	public bool _BackOff = false;
	public void Update()
	{

	}
	private void show()
	{
		this.gameObject.SetActive (true);
		AfterShowWindow();
	}

	private void hide()
	{
		this.gameObject.SetActive (false);
		current = null;
	}
	
	public static int next_window_g = 0;


	public virtual void AfterShowWindow(){}

	public virtual void QuickCloseCurrentWindow()
	{
		if(current) current.Hide();
	}
}
