using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using JsonFx.Json;


// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public partial class Purchaser : MonoBehaviour, IStoreListener 
{
	public const string donate_pack_1 = "donate_pack_1";
	public const string donate_pack_2 = "donate_pack_2";
	public const string donate_pack_3 = "donate_pack_3";
	public const string donate_pack_4 = "donate_pack_4";
	public const string donate_pack_5 = "donate_pack_5";
	public const string donate_pack_6 = "donate_pack_6";
	public const string donate_pack_7 = "donate_pack_7";
	public const string donate_pack_8 = "donate_pack_8";
	public const string donate_pack_9 = "donate_pack_9";
	public const string donate_pack_10 = "donate_pack_10";
	public const string donate_pack_11 = "donate_pack_11";
	public const string donate_pack_12 = "donate_pack_12";
	public const string donate_pack_13 = "donate_pack_13";
	public const string promo_pack1_1 = "promo_pack1_1";
	public const string promo_pack1_2 = "promo_pack1_2";
	public const string promo_pack1_3 = "promo_pack1_3";
	public const string promo_pack1_4 = "promo_pack1_4";
	public const string promo_pack1_5 = "promo_pack1_5";
	public const string promo_pack2_1 = "promo_pack2_1";
	public const string promo_pack2_2 = "promo_pack2_2";
	public const string promo_pack2_3 = "promo_pack2_3";
	public const string promo_pack2_4 = "promo_pack2_4";
	public const string promo_pack2_5 = "promo_pack2_5";
	public const string promo_pack3_1 = "promo_pack3_1";
	public const string promo_pack3_2 = "promo_pack3_2";
	public const string promo_pack3_3 = "promo_pack3_3";
	public const string promo_pack3_4 = "promo_pack3_4";
	public const string promo_pack3_5 = "promo_pack3_5";
	public const string promo_pack4_1 = "promo_pack4_1";
	public const string promo_pack4_2 = "promo_pack4_2";
	public const string promo_pack4_3 = "promo_pack4_3";
	public const string promo_pack4_4 = "promo_pack4_4";
	public const string promo_pack4_5 = "promo_pack4_5";

	private const string store_donate_pack_1 = "com.talrinix.game.zombiederby2_donate_pack_1";
	private const string store_donate_pack_2 = "com.talrinix.game.zombiederby2_donate_pack_2";
	private const string store_donate_pack_3 = "com.talrinix.game.zombiederby2_donate_pack_3";
	private const string store_donate_pack_4 = "com.talrinix.game.zombiederby2_donate_pack_4";
	private const string store_donate_pack_5 = "com.talrinix.game.zombiederby2_donate_pack_5";
	private const string store_donate_pack_6 = "com.talrinix.game.zombiederby2_donate_pack_6";
	private const string store_donate_pack_7 = "com.talrinix.game.zombiederby2_donate_pack_7";
	private const string store_donate_pack_8 = "com.talrinix.game.zombiederby2_donate_pack_8";
	private const string store_donate_pack_9 = "com.talrinix.game.zombiederby2_donate_pack_9";
	private const string store_donate_pack_10 = "com.talrinix.game.zombiederby2_donate_pack_10";

	private const string store_amazon_donate_pack_1 = "com.talrinix.game.amazon.zombiederby2_donate_pack_1";
	private const string store_amazon_donate_pack_2 = "com.talrinix.game.amazon.zombiederby2_donate_pack_2";
	private const string store_amazon_donate_pack_3 = "com.talrinix.game.amazon.zombiederby2_donate_pack_3";
	private const string store_amazon_donate_pack_4 = "com.talrinix.game.amazon.zombiederby2_donate_pack_4";
	private const string store_amazon_donate_pack_5 = "com.talrinix.game.amazon.zombiederby2_donate_pack_5";
	private const string store_amazon_donate_pack_6 = "com.talrinix.game.amazon.zombiederby2_donate_pack_6";



	public static Purchaser I;
	public MyAdvertising ads;


    // Unity IAP objects 
    private static IStoreController m_StoreController;
   
    // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider;       // The store-specific Purchasing subsystems.

	private IManagedStoreExtensions managedStoreExtensions;
	
	public static bool is_can_buy = true;	  // блок на 2 покупки подряд
	private bool is_can_save = false;

	// validator for Google Play
	private CrossPlatformValidator validator;
	public string google_play_signature_key = string.Empty; // для проверки квитанции

	private static Action<bool> onPricesReady = null;
	private static Dictionary<string,int> priceDelays = null;


	private void Start()
	{
		if (BridgePHP.sn == SN_PLATFORM.PREMIUM 
			|| BridgePHP.sn == SN_PLATFORM.PREMIUM_NO_WWW
			|| BridgePHP.sn == SN_PLATFORM.WEBGL_VK 
			|| BridgePHP.sn == SN_PLATFORM.WEBGL_KONG
			|| BridgePHP.sn == SN_PLATFORM.IFREE
			|| BridgePHP.sn == SN_PLATFORM.WEBGL_PORTALS
			|| BridgePHP.sn == SN_PLATFORM.PC_STEAM)
			enabled = false;
		else {
			// при заходе в др окно инициализация срабатывает
			if(m_StoreController == null) {
				I = this;
				InitializePurchasing ();
			}
		}
	}


	// Builds the store configuration with the game's packs and starts Unity Purchasing; OnInitialized
	// or OnInitializeFailed answers. A donate pack is sold under its store id where the store has one.
	public void InitializePurchasing()
	{
		if (IsInitialized())
			return;

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		string[] donate_ids = { donate_pack_1, donate_pack_2, donate_pack_3, donate_pack_4, donate_pack_5, donate_pack_6, donate_pack_7,
			donate_pack_8, donate_pack_9, donate_pack_10, donate_pack_11, donate_pack_12, donate_pack_13 };
		string[] google_play_ids = { store_donate_pack_1, store_donate_pack_2, store_donate_pack_3, store_donate_pack_4, store_donate_pack_5,
			store_donate_pack_6, store_donate_pack_7, store_donate_pack_8, store_donate_pack_9, store_donate_pack_10 };
		string[] amazon_ids = { store_amazon_donate_pack_1, store_amazon_donate_pack_2, store_amazon_donate_pack_3,
			store_amazon_donate_pack_4, store_amazon_donate_pack_5, store_amazon_donate_pack_6 };
		for (int i = 0; i < donate_ids.Length; i++) {
			IDs store_ids = new IDs();
			if (i < google_play_ids.Length)
				store_ids.Add(google_play_ids[i], GooglePlay.Name);
			if (i < amazon_ids.Length)
				store_ids.Add(amazon_ids[i], AmazonApps.Name);
			builder.AddProduct(donate_ids[i], ProductType.Consumable, store_ids);
		}

		string[] promo_ids = { promo_pack1_1, promo_pack1_2, promo_pack1_3, promo_pack1_4, promo_pack1_5,
			promo_pack2_1, promo_pack2_2, promo_pack2_3, promo_pack2_4, promo_pack2_5,
			promo_pack3_1, promo_pack3_2, promo_pack3_3, promo_pack3_4, promo_pack3_5,
			promo_pack4_1, promo_pack4_2, promo_pack4_3, promo_pack4_4, promo_pack4_5 };
		foreach (string id in promo_ids)
			builder.AddProduct(id, ProductType.Consumable);

		// The project holds no store key data, so no receipt passes validation.
		validator = new CrossPlatformValidator(null, null, Application.identifier);

		UnityPurchasing.Initialize(this, builder);
	}

	// уже был инициализован при прошлом удачном заходе в инет (при старте игры и возможно даже в прошлой)
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

	public void BuyProductID(string productId)   // productId = ID.android
	{
		if (!IsInitialized()) {
			Main.DebugLogError("BuyProductID FAIL. Not initialized.");
			return;
		}
		m_StoreController.InitiatePurchase(productId);
	}

    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized()) {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Main.DebugLogError("RestorePurchases FAIL. Not initialized.");
            return;
        }
        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.tvOS) {
            // ... begin restoring purchases
            Main.DebugLog("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                Main.DebugLog("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				Menu.I.ShowRestorePurchasesWindow(result);
            });
        } else {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Main.DebugLog("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) 
	{
        Main.DebugLog("OnInitialized: PASS");
        
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

		if (ads != null)
			ads.UnityAdsInit();

		if (Menu.I != null) {

			// цены только сейчас изменяются на актуальные
			foreach(DonateItem item in Menu.I.donate_items)
			{
				Product product = m_StoreController.products.WithID(item.id);
				if (product != null && item.price != null) {
					if (BridgePHP.sn == SN_PLATFORM.UNDERGROUND) {
						item.price.text = "0.00";
					}
					else {
						Debug.Log("+++ price:" + GetFinalPrice(product));
						item.price.text = GetFinalPrice(product);
					}
				}
			}

			#if UNITY_ANDROID
			// Fetch the Google Play Store-specific subsystem
			if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY) {
				managedStoreExtensions = extensions.GetExtension<IManagedStoreExtensions>();
				if (Main.isLogs) {
					foreach(Product product in managedStoreExtensions.storeCatalog) {
						Main.DebugLog("E-Commerce product: " + product.metadata.localizedTitle + " = " + product.metadata.localizedPriceString); 
					}
					Main.DebugLog("E-Commerce products: " + managedStoreExtensions.storeCatalog.Length);
				}

				// fill values
				if (managedStoreExtensions.storeCatalog.Length == 2) { 
					foreach(DonateItem di in Menu.I.donate_items) {
						if(di.gameObject.name == "d10") {
							Product product1 = managedStoreExtensions.storeCatalog[0]; // d10
							
							di.id = product1.definition.id;
							if (di.price != null)
								di.price.text = GetFinalPrice(product1);
							if (di.title != null)
								di.title.text = CleanStringOfNonDigits(product1.metadata.localizedTitle);
						} else if(di.gameObject.name == "d5") {
							Product product1 = managedStoreExtensions.storeCatalog[0];
							Product product2 = managedStoreExtensions.storeCatalog[1]; // d5
							
							di.id = product2.definition.id;
							if (di.price != null)
								di.price.text = GetFinalPrice(product2);
							if (di.title != null)
								di.title.text = CleanStringOfNonDigits(product2.metadata.localizedTitle);
							if (di.bonus_label != null) {
								bool is_show = false;
								if (product1.definition.id == donate_pack_1 && product2.definition.id == donate_pack_5 
									|| product1.definition.id == donate_pack_10 && product2.definition.id == donate_pack_12
									|| product1.definition.id == donate_pack_11 && product2.definition.id == donate_pack_13)
									is_show = true;
								di.bonus_label.SetActive(is_show);
							}
						}
					}
				}

			}
			#endif

			if (Main.isLogs) {
				int j = 1;
				foreach (Product product in m_StoreController.products.all) {
					Main.DebugLog(j + ") " + product.metadata.localizedTitle + " = " + product.metadata.localizedPriceString
						+ ". Available: " + product.availableToPurchase);
					j++;
				}
			}
		}
    }

	private string GetFinalPrice(Product product) {
		string[] currency_signs = new string[4] {"$", "€", "£", "¥"};
		bool has_currency_sign = false;

		foreach(string s in currency_signs) {
			if (product.metadata.localizedPriceString.Contains(s)) {
				has_currency_sign = true;
				break;
			}
		}
		if (has_currency_sign) 
			return product.metadata.localizedPriceString;
		else {
			Debug.Log("+++ localizedPrice:" + product.metadata.localizedPrice + " isoCurrencyCode:" + product.metadata.isoCurrencyCode);
			return product.metadata.localizedPrice + " " + product.metadata.isoCurrencyCode;			
		}
	}

	private string CleanStringOfNonDigits(string title) {
		string[] split_title = title.Split(' ');
		if (split_title.Length >= 2)
			return split_title[0]; // "850 Coins"
		else
			return title;
	}

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Main.DebugLogError("OnInitializeFailed InitializationFailureReason:" + error);
		if (ads != null)
			ads.UnityAdsInit();
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
		string productId1 = args.purchasedProduct.definition.id;
		int ind2 = productId1.IndexOf("donate_pack");
		if (ind2 > 0) 
			productId1 = productId1.Substring(ind2); // "com.talrinix.game.zombiederby2_donate_pack_1" -> "donate_pack_1"
		int ind3 = productId1.IndexOf("promo_pack");
		if (ind3 > 0) 
			productId1 = productId1.Substring(ind3); // "com.talrinix.game.promo_pack1_1" -> "promo_pack1_1"

        Main.DebugLog("ProcessPurchase is starting... ID: " + productId1 + ", iso: " + args.purchasedProduct.metadata.isoCurrencyCode
		              + ", title: " + args.purchasedProduct.metadata.localizedTitle + ", price: " + args.purchasedProduct.metadata.localizedPrice);
		Main.DebugLog("Receipt length: " + (args.purchasedProduct.receipt == null ? 0 : args.purchasedProduct.receipt.Length));

		
		// For informational purposes we post the transaction receipt(s) 
		string purchase_data = string.Empty;
		string purchase_signature = string.Empty;
		
		if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.APP_STORE) {
			if (// Application is running in the target platforms.
				Application.platform == RuntimePlatform.Android 
				|| Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.OSXPlayer)
			{
				// Подменяем часть квитанции после ключа подписи: подделанная квитанция должна не пройти валидацию.
				if (args.purchasedProduct.receipt.Contains(google_play_signature_key))  {
					try {
						int ind = args.purchasedProduct.receipt.IndexOf(google_play_signature_key);
						string fake = "fake123";
						string r1 = args.purchasedProduct.receipt.Substring(0, ind + google_play_signature_key.Length);
						string r2 = args.purchasedProduct.receipt.Substring(ind + google_play_signature_key.Length + fake.Length); // пропуск 7 символов, заменяем на "fake123"
						string r = r1 + fake + r2;
						
						if (r.Length == args.purchasedProduct.receipt.Length) {
							IPurchaseReceipt[] result22 = validator.Validate(r);
							Main.DebugLogError("My Fake Validation is FAIL!! FREEDOM detected.");	
							Main.AnalyticsPurchaseNotValid(1);
							return PurchaseProcessingResult.Pending;
						}
					} catch (IAPSecurityException) // frequently
					{
						Main.DebugLog("My Fake Validation is OK1!! It`s OK.");
					} catch (Exception ex) {
						Main.DebugLog("My Fake Validation is OK2!! It`s OK. ex: " + ex);	
					}
				} else {
					Main.DebugLogError("My Fake Validation is ??. No signature for replacing.");
				}
				
				try {
					var result = validator.Validate (args.purchasedProduct.receipt);

					// For informational purposes we loop through the list of receipts that were just validated
					foreach (IPurchaseReceipt productReceipt in result) {
						Main.DebugLog("productID:" + productReceipt.productID);
						Main.DebugLog("purchaseDate: " + productReceipt.purchaseDate);
						Main.DebugLog("transactionID: " + productReceipt.transactionID);
						
						GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
						if (null != google)
						{
							Main.DebugLog("purchaseState: " + google.purchaseState);
							Main.DebugLog("purchaseToken present: " + !string.IsNullOrEmpty(google.purchaseToken));

							// проверка соответствия productID / packageName нашему приложению
							if (!google.productID.Contains("zombiederby") || !google.packageName.Contains("zombiederby")) {
								Main.DebugLogError("Invalid receipt (productID / packageName), not unlocking content");
								Main.AnalyticsPurchaseNotValid(2);
								return PurchaseProcessingResult.Pending;
							}
						}
						
						AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
						if (null != apple) {
							Main.DebugLog("originalTransactionIdentifier: " + apple.originalTransactionIdentifier);
							Main.DebugLog("cancellationDate: " + apple.cancellationDate);
							Main.DebugLog("quantity:" + apple.quantity);
							
							if (!apple.productID.Contains("zombiederby")) {
								Main.DebugLogError("Invalid receipt (bundle name), not unlocking content");
								Main.AnalyticsPurchaseNotValid(2);
								return PurchaseProcessingResult.Pending;
							}
						}
					}
				} catch (IAPSecurityException) {
					Main.DebugLogError("Invalid receipt, not unlocking content");		
					Main.AnalyticsPurchaseNotValid(3);
					return PurchaseProcessingResult.Pending;
				}
				
				if (args.purchasedProduct.receipt != string.Empty && args.purchasedProduct.receipt.Contains("Payload")) {
					try {
						Dictionary<string, object> obj = JsonReader.Deserialize<Dictionary<string, object>>(args.purchasedProduct.receipt);
						foreach(KeyValuePair<string, object> kvp in obj) {
							if (kvp.Key == "Payload") {
								Dictionary<string, object> obj2 = JsonReader.Deserialize<Dictionary<string, object>>(kvp.Value.ToString());
								foreach(KeyValuePair<string, object> kvp2 in obj2) {
									if (kvp2.Key == "json") {
										purchase_data = kvp2.Value.ToString();
									}
									if (kvp2.Key == "signature") {
										purchase_signature = kvp2.Value.ToString();		
									}
								}
							}
						}
					} catch (Exception ex) {
						Debug.LogError("UNITY IAP RECEIPT - PARSE ERROR: " + ex.Message);
					}
				}
				Main.DebugLog("receipt length: " + purchase_data.Length);
				Main.DebugLog("signature length: " + purchase_signature.Length);
			}
		}

		switch (productId1)
        {
		#region Donate
		case donate_pack_1:
			Menu.I.AddCoins(1000, "Purchase", donate_pack_1);
			break;
		case donate_pack_10:
			Menu.I.AddCoins(2000, "Purchase", donate_pack_10);
			break;
		case donate_pack_11:
			Menu.I.AddCoins(3000, "Purchase", donate_pack_11);
			break;
		case donate_pack_12:
			Menu.I.AddCoins(7500, "Purchase", donate_pack_12);
			break;
		case donate_pack_13:
			Menu.I.AddCoins(10000, "Purchase", donate_pack_13);
			break;
		case donate_pack_5:
			Menu.I.AddCoins(5000, "Purchase", donate_pack_5);
			break;
		case donate_pack_2:
			Main.SET_SecurePlayersPrefs("d2", 1);
			Menu.I.CheckDonateItems();
			break;
		case donate_pack_3:
			Main.SET_SecurePlayersPrefs("d3", 1);
			Menu.I.CheckDonateItems();
			break;
		case donate_pack_4:
			Main.SET_SecurePlayersPrefs("d4", 1);
			Menu.I.CheckDonateItems();
			break;
		// Starter Pack (garage)
		case donate_pack_6:
			Menu.I.AddCoins(5000, "Purchase", donate_pack_6);
			Main.SET_SecurePlayersPrefs("d6", 1);
			FullUpgradeCar(CarName.Veteran); UnlockAllDecals();
			Menu.is_starter_pack = Menu.is_starter_pack_show_popup = false;
			if(WindowGUI.current == Menu.I.w_starter_pack)
				Menu.I.w_garage.Show(false);
			break;
		// Special Pack (ACE) (news + garage)
		case donate_pack_7:
			Menu.I.AddCoins(15000, "Purchase", donate_pack_7);
			Main.SET_SecurePlayersPrefs("d7", 1);
			FullUpgradeCar(CarName.Slogger);
			Menu.is_special_pack_2 = Menu.is_special_pack_2_show_popup = false;
			if(WindowGUI.current == Menu.I.w_special_pack_2)
				Menu.I.w_garage.Show(false);
			Menu.I.CheckDonateItems();
			break;
		// Halloween 2017 Promotion
		case donate_pack_8:
			Menu.I.AddCoins(1000, "Purchase", donate_pack_8);
			Main.SET_SecurePlayersPrefs("d8", 1);
			Menu.I.CheckDonateItems();
			if(WindowGUI.current == Menu.I.w_halloween_pack)
				Menu.I.GoToBackWindow();
			break;
		// Buy in shop
		case donate_pack_9: 
			RestoreFuelAndAdditionalMax(1);  
			break;
		#endregion
		#region promo 1-1:1-5 (fuel)
		case promo_pack1_1:
			Menu.I.AddCoins(1000, "Purchase", productId1);
			RestoreFuelAndAdditionalMax(1);  
			break;
		case promo_pack1_2:
			Menu.I.AddCoins(3000, "Purchase", productId1);
			RestoreFuelAndAdditionalMax(1);  
			break;
		case promo_pack1_3:
			Menu.I.AddCoins(6000, "Purchase", productId1);
			RestoreFuelAndAdditionalMax(1);  
			break;
		case promo_pack1_4:
			Menu.I.AddCoins(8000, "Purchase", productId1);
			RestoreFuelAndAdditionalMax(1);  
			break;
		case promo_pack1_5:
			Menu.I.AddCoins(11000, "Purchase", productId1);
			RestoreFuelAndAdditionalMax(1);  
			break;
		#endregion
		#region promo 2-1:2-5 (nothing)
		case promo_pack2_1:
			Menu.I.AddCoins(10000, "Purchase", productId1);
			break;
		case promo_pack2_2:
			Menu.I.AddCoins(10000, "Purchase", productId1);
			break;
		case promo_pack2_3:
			Menu.I.AddCoins(10000, "Purchase", productId1);
			break;
		case promo_pack2_4:
			Menu.I.AddCoins(12000, "Purchase", productId1);
			break;
		case promo_pack2_5:
			Menu.I.AddCoins(15000, "Purchase", productId1);
			break;
		#endregion
		#region promo 3-1:3-5 (fuel & garage)
		case promo_pack3_1:
			Menu.I.AddCoins(1000, "Purchase", productId1);
			RestoreFuelAndAdditionalMax(5);  
			break;
		case promo_pack3_2:
			Menu.I.AddCoins(3000, "Purchase", productId1);
			RestoreFuelAndAdditionalMax(5);  
			break;
		case promo_pack3_3:
			Menu.I.AddCoins(6000, "Purchase", productId1);
			RestoreFuelAndAdditionalMax(5);  
			break;
		case promo_pack3_4:
			Menu.I.AddCoins(8000, "Purchase", productId1);
			RestoreFuelAndAdditionalMax(5);  
			break;
		case promo_pack3_5:
			Menu.I.AddCoins(11000, "Purchase", productId1);
			RestoreFuelAndAdditionalMax(5);  
			break;
		#endregion
		#region promo 4-1:4-5 (garage at last)
		case promo_pack4_1:
		case promo_pack4_2:
		case promo_pack4_3:
		case promo_pack4_4:
		case promo_pack4_5:
			Menu.I.AddCoins(10000, "Purchase", productId1);
			FullUpgradeCar(CarName.Peacemaker);
			UnlockAllDecals();
			Main.SET_SecurePlayersPrefs("pp4", 1);
			if (Menu.I != null)
				Menu.I.RefreshShopItems();
			break;
		#endregion
        // Or ... an unknown product has been purchased by this user.
        default:
			Main.DebugLogError(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", productId1));
			return PurchaseProcessingResult.Pending;
        }

		Main.AnalyticsBusinessEvent(args.purchasedProduct.metadata.isoCurrencyCode, args.purchasedProduct.metadata.localizedPrice, productId1, purchase_data, purchase_signature);
		Main.DebugLog(string.Format("ProcessPurchase: SUCCESS. Product: '{0}'", productId1));
		
		if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY) {
			if (Menu.is_adv_show_interstitial && !Main.HAS_KeyPlayersPrefs("first_donate_and_attempts")) {
				Main.SET_SecurePlayersPrefs("first_donate_and_attempts", 0);
				Main.DebugLog("first_donate_and_attempts: 0");
			}
			// hide adv for Google play
			Menu.I.DisableAdv();
		}
		SoundScript.PlaySound(SoundScript.Buy);
		
		if (is_can_save) {
			BridgePHP.I.StartUser(WWW_MODE.SAVE_RESULTS);
			is_can_save = false; // но не факт что отправятся
		}
		
		is_can_buy = true;
		return PurchaseProcessingResult.Complete;
    }

	private void RestoreFuelAndAdditionalMax(int value) {
		if (Fuel.I != null) {
			Fuel.I.IncreaseAdditionalMaxFuel(value);
			Fuel.I.IncreaseFuel(99);
			Fuel.I.UpdateFuelValueGUI(-1);
			if(MyNotifications.is_active == 1) 
				MyNotifications.PushLocalDelete("fuel", 3, true);
		}
	}
	// Starter Pack (garage)
	private void FullUpgradeCar(CarName value) {
		foreach(ShopItem si in Menu.I.shop_items) {
			if (si.is_decal == false) 
				si.Buy(si.MaxLvl(), (int)value);
		}
	}
	
	private void UnlockAllDecals() {
		foreach(ShopItem si in Menu.I.decals_items) {
			// Decals All unlock
			for(int i = 0; i < Main.I.cars.Length - 1; i++) {
				si.Buy(si.MaxLvl(), i);
			}
		}
	}

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Main.DebugLogError(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		is_can_buy = true;
    }

	private void OnTransactionsRestored(bool success)
	{
		Main.DebugLog("Transactions restored.");
	}
}







public class Rating {
	public int pos = 0;
	public int id;
	public string name;
	public int country_id;
	public int points;
	public int pumpkins;
}
