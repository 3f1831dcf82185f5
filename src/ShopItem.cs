/*
 * A shop entry for a car upgrade or decal, holding a price per level, a progress bar, a price
 * label and a selection marker. UpdateProgressBarAndPrice(current_lvl) redraws all of them: bar
 * width, level separators built once, colours chosen by affordability and car availability, and
 * the price text or "max". The level of each car is stored in secure prefs under "c" + car id +
 * buy_button.name; CurrentLvl reads it and Buy writes it. The maximum level equals the number of
 * prices.
 */
using UnityEngine;


public class ShopItem: MonoBehaviour
{
    public Transform trans;
    public string analytics_item_type;
    public string translate_name_key;
    public string translate_desc_key;
    /// <summary>
    /// One price per level; its length is the maximum level.
    /// </summary>
    public int[] price;
    public TextMesh price_text;

    public Transform progress;
    public Renderer progress_renderer;
    public Transform progress_frame;
	/// <summary>
	/// Bar width at the maximum level.
	/// </summary>
	private readonly float progress_scale = 1.34f;
    /// <summary>
    /// Keeps separators from being spawned again on later refreshes.
    /// </summary>
    private bool is_already_splitted = false;
    
	public GameObject buy_button;
    public Renderer ren;
    public bool is_need_color_animation;
    public bool is_need_respawn_car;
    public ViewCamera view_cam;

	public bool is_decal;
	public int decal_id;
	public GameObject is_selected;

    /// <summary>
    /// Scales by the car's upgrades_koef and rounds to the nearest 10: 1234 × 1.5 gives 1851, then
    /// Round(185.1) × 10 = 1850. A level past the table costs 0.
    /// </summary>
    public int PriceFinal(int _lvl)
    {
        int price_value = 0;
        if (_lvl < price.Length)
        {
            price_value = (int)( price[_lvl] * Car.Current.upgrades_koef);
            price_value = (int)(Mathf.Round(price_value * 0.1f) * 10);
        }
        return price_value;
    }


    public void UpdateProgressBarAndPrice(int current_lvl)
	{
        if (progress_renderer != null)
        {
            progress_renderer.material.color = Menu.I.shop_item_orange;
        }

        if (progress != null)
        {
            Vector3 scal = progress.localScale;
            // Level 2 of 4 gives 1.34 × 0.5 = 0.67.
            scal.x = progress_scale * ((float)current_lvl / (float)MaxLvl());
            progress.localScale = scal;
        }

        if (is_already_splitted == false && progress_frame != null)
        {
	        // With n levels, n − 1 separators go at fractions i/n between −0.45 and 0.45; for 4
	        // levels x is −0.225, 0 and 0.225.
	        if (MaxLvl() > 1)
	        {
		        for (int i = 0; i < MaxLvl() - 1; i++)
		        {
			        GameObject split_go =
				        Instantiate(Menu.I.upgrades_progress_split_prefab,
					        progress_frame.TransformPoint(Menu.I.upgrades_progress_split_prefab.transform.position),
					        Menu.I.upgrades_progress_split_prefab.transform.rotation);
			        split_go.transform.SetParent(progress_frame);

			        Vector3 new_pos = split_go.transform.localPosition;
			        new_pos.x = Mathf.Lerp(-0.45f, 0.45f, (float) (i + 1)/(float) MaxLvl());
			        new_pos.y = 0f;
			        new_pos.z = 0.25f;
			        split_go.transform.localPosition = new_pos;
		        }

		        is_already_splitted = true;
	        }
        }

		if (current_lvl < MaxLvl())
		{
			// The first level is free when this item is the rewarded item for the current car and
			// an ad reward is ready.
			bool is_rewarded = false;
			if (Menu.I.upgrade_rewarded_item == this &&
			    Main.current_car_id == Menu.I.upgrade_rewarded_car_id &&
				current_lvl == 0 && Menu.I.adv_contoller.IsRewardAvailable())
			{
				is_rewarded = true;
			}

			// An affordable or free item animates only when the car is available; otherwise it is
			// tinted with item_color_anim_4.
			if (Menu.GetCoins() >= PriceFinal(current_lvl) || is_rewarded == true)
			{
				if (Car.CurrentAvailable() == true)
				{
					is_need_color_animation = true;
					if (price_text != null)
					{
						price_text.color = Color.white;
					}
				}
				else
				{
					ren.material.color = Menu.I.item_color_anim_4;
					if (price_text != null)
					{
						price_text.color = Menu.I.item_color_anim_4;
					}

					is_need_color_animation = false;
				}
			}
			else
			{
				ren.material.color = Menu.I.item_color_anim_4;
				if (price_text != null)
				{
					price_text.color = Menu.I.item_color_anim_4;
				}

				is_need_color_animation = false;
			}

			if (price_text != null)
			{
				if (Car.CurrentAvailable() == true)
				{
					if (is_rewarded == true)
					{
						price_text.text = Translate.I.DoTranslate("FREE_SHORT");
					}
					else
					{
						price_text.text = PriceFinal(current_lvl).ToString();
					}
				}
				else
				{
					// A dash replaces the price while the car is unavailable.
					price_text.text = "-";
				}
			}
		}
		else
		{
	        // At the maximum level the bar turns green and the label shows "max", or stays empty
	        // for decals.
	        if (progress_renderer != null)
	        {
	            progress_renderer.material.color = Menu.I.shop_item_green;
	        }

	        ren.material.color = Color.white;
	        if (price_text != null)
			{
				price_text.color = Color.white;
			}

			is_need_color_animation = false;
	        if (price_text != null)
	        {
				price_text.text = is_decal == true ? string.Empty : "max";
			}
		}

		if (is_decal == true)
		{
			int current_decal = Car.GetCurrentDecal();
			// The marker shows only on the decal the car currently uses; the texture is taken only
			// when decal_id indexes decals_textures.
			is_selected.SetActive(current_decal == decal_id);

			if (CarController.I != null && CarController.I.decals_textures.Length > 0)
			{
				if (decal_id >= 0 && decal_id < CarController.I.decals_textures.Length)
				{
					ren.material.mainTexture = CarController.I.decals_textures[decal_id];
				}
			}
		}
		else
		{
			SetActiveByPosition(false);
		}
	}


    public int MaxLvl()
    {
        return price.Length;
    }


    public int CurrentLvl(int car_id = -1)
    {
        if (car_id == -1)
        {
            car_id = Main.current_car_id;
        }
        // A car_id of −1 means the current car.
        return Main.GET_SecurePlayersPrefs("c" + car_id + buy_button.name, 0);
    }


	public void Buy(int current_lvl, int car_id = -1)
	{
		if (car_id == -1)
		{
			car_id = Main.current_car_id;
		}
		// Stores the given level unchanged; the caller decides which level that is.
		Main.SET_SecurePlayersPrefs("c" + car_id + buy_button.name, current_lvl);
	}


    public void SetActiveByPosition(bool is_active = false)
    {
        // The active state is z = 3 and the inactive one is z = 0; the position is written only
        // when it differs.
        float fin_pos = is_active == true ? 3 : 0;
        if (trans.localPosition.z != fin_pos)
        {
            Vector3 pos = trans.localPosition;
            pos.z = is_active == true ? 3 : 0;
            trans.localPosition = pos;
        }
    }
}
