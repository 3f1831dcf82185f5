using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class WindowGUI : MonoBehaviour {

	public int next_window = 0; // next window after close
 
	public bool is_first_show = true;

	bool is_WebGL()
	{
		return false;
	}

	public void Show( bool IsHideOtherwindow = true) 
	{
		if (current == this) 
		{
			if(fast_show_gui_coroutine != null)
				StopCoroutine(fast_show_gui_coroutine);	

			fast_show_gui_coroutine = null;

			return;
		}

		if(fast_show_gui_coroutine != null)
			StopCoroutine(fast_show_gui_coroutine);	

		fast_show_gui_coroutine = StartCoroutine( ShowGUI(IsHideOtherwindow) );
	}
	
	private Coroutine fast_show_gui_coroutine = null;

	IEnumerator ShowGUI(bool IsHideOtherwindow = true)
	{

		SoundScript.PlaySound (SoundScript.Click) ;
				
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
	public void Hide()
	{
		if(current != this)    
			return;

		next_window_g =0;

		SoundScript.PlaySound (SoundScript.Click) ;

		int temp_next_window = next_window; 

		hide();

		WindowGUI next_window_gui = null;

		switch (temp_next_window )
		{
			
		case 1:
			next_window_gui = Menu.I.w_main; break;
		case 2:
			next_window_gui = Menu.I.w_map ; break;
		case 3:
			next_window_gui = Menu.I.w_shop; break;
		case 4:
			next_window_gui = Menu.I.w_pause; break;
		case 6:
			next_window_gui = Menu.I.w_settings; break;	
		case 7:
			next_window_gui = Menu.I.w_help; break;
		case 9:
			next_window_gui = Menu.I.w_facebook; break;
		case 15:
			next_window_gui = Menu.I.w_achivements; break;
		case 16:
			next_window_gui = Menu.I.w_elysium; break;
		case 18:
			next_window_gui = Menu.I.w_replay; break;
		case 19:
			next_window_gui = Menu.I.w_adv_rewarded; break;
		case 20:
			next_window_gui = Menu.I.w_pilot_info; break;
		case 21:
			next_window_gui = Menu.I.w_cars_info; break;
		default:
			next_window_gui = null; break;
			
		}
		
		if( next_window_gui != null 
		  )
			next_window_gui.Show();


		if(!is_WebGL())
		{
			if(Menu.I.BackOff != null && Menu.I.BK_HK != null)
			{
				Menu.I.BK_HK.GetComponent<Image>().color = new Color(1, 1, 1, 0);
				
				Menu.I.BackOff.SetActive(false);
			}
		}
	}
	public bool _BackOff = false;
	public void Update()
	{

	}
	private void show()
	{
		AfterShowWindow();
	}

	private void hide()
	{
		this.gameObject.SetActive (false);
		current = null;
	}
	
	public static WindowGUI current = null;
	public static int next_window_g = 0;


	public virtual void AfterShowWindow(){}

	public virtual void QuickCloseCurrentWindow()
	{
		if(current) current.Hide();
	}
}
