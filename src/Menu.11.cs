using UnityEngine;
using System;
using Random = UnityEngine.Random;

using JsonFx.Json;
using System.Collections.Generic;
using P31RestKit;

using MarchingBytes;
using UnityEngine.SocialPlatforms;
using UnityEngine.Advertisements;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityStandardAssets.ImageEffects;

#pragma warning disable 414


public partial class Menu : MonoBehaviour {

    IEnumerator AwardGem(bool show_not_enough) {
        yield return new WaitForSeconds(1);
        
        int hero_index = GetHeroIndex12();
        if ((hero_index == 0 || hero_index==4) && gems >= car_gem_price && CarShopItem.current.index < 18) {
			//buy_gem_car
			if (!BridgePHP.isUnauthorized)
				BridgePHP.unit.MakeReward(RewardValues.gem_car);
            
        } else {
            if (show_not_enough && !Menu.is_tutorial) {
                GUI_ShowWindow(w_garage_no_money);
            }
        }
        
    }
}
