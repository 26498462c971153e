using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace cyberio
{
	/// <summary>
	/// The shop's purchases. Real-money products go through the platform store (Unity IAP): a
	/// product is given only when the store reports it paid (ProcessPurchase). Cash and club points
	/// are bought with credits the player already holds.
	/// </summary>
	public static class Shop
	{
		/// <summary>
		/// What one product gives. CashAmount is the base amount, scaled to the club by
		/// Game.GetCashAmount, as the shop cards show it.
		/// </summary>
		private class ShopProduct
		{
			public int Credits;
			public int ClubPoints;
			public long CashAmount;
			public bool VIP;
			public bool SpecialOffer;

			public ShopProduct(int credits, int clubPoints, long cashAmount, bool vip, bool specialOffer)
			{
				Credits = credits;
				ClubPoints = clubPoints;
				CashAmount = cashAmount;
				VIP = vip;
				SpecialOffer = specialOffer;
			}
		}

		/// <summary>
		/// The products sold through the platform store, as the shop screen lists them.
		/// </summary>
		private static readonly string[] storeProducts = new string[]
		{
			"sm19_bundle_1", "sm19_bundle_2", "sm19_bundle_3", "sm19_bundle_4",
			"sm19_bundle_1_0", "sm19_bundle_3_0", "sm19_bundle_4_0", "sm19_credits_1_0",
			"sm19_credits_1", "sm19_credits_2", "sm19_credits_3", "sm19_credits_4", "sm19_credits_5", "sm19_credits_6",
			"sm19_vip"
		};

		/// <summary>
		/// Contents by product, keyed without the store prefix ("sm19_", or "cyberio_" on the China
		/// build). The "_0" products are the limited-time offers of the same bundles; the credits
		/// offer is the offer price of bundle 2. Amounts are those the shop cards and the offer
		/// modal show.
		/// </summary>
		private static readonly Dictionary<string, ShopProduct> contents = new Dictionary<string, ShopProduct>()
		{
			{ "bundle_1", new ShopProduct(500, 2, 220000000, false, false) },
			{ "bundle_2", new ShopProduct(2750, 5, 460000000, false, false) },
			{ "bundle_3", new ShopProduct(6000, 50, 1000000000, false, false) },
			{ "bundle_4", new ShopProduct(13000, 100, 3000000000, false, false) },
			{ "bundle_1_0", new ShopProduct(500, 2, 220000000, false, true) },
			{ "bundle_2_0", new ShopProduct(2750, 5, 460000000, false, true) },
			{ "bundle_3_0", new ShopProduct(6000, 50, 1000000000, false, true) },
			{ "bundle_4_0", new ShopProduct(13000, 100, 3000000000, false, true) },
			{ "credits_1_0", new ShopProduct(2750, 5, 460000000, false, true) },
			{ "credits_1", new ShopProduct(500, 0, 0, false, false) },
			{ "credits_2", new ShopProduct(1325, 0, 0, false, false) },
			{ "credits_3", new ShopProduct(2750, 0, 0, false, false) },
			{ "credits_4", new ShopProduct(6000, 0, 0, false, false) },
			{ "credits_5", new ShopProduct(13000, 0, 0, false, false) },
			{ "credits_6", new ShopProduct(22500, 0, 0, false, false) },
			{ "vip", new ShopProduct(0, 0, 0, true, false) },
			// The reward for friends who accepted a Facebook invite: the first bundle's contents.
			{ "smc_fb_bundle_1", new ShopProduct(500, 2, 220000000, false, false) }
		};

		private static readonly StoreListener listener = new StoreListener();
		private static IStoreController storeController;
		private static bool initialising;

		// The purchase waiting for the store's answer, and the button it was started from.
		private static string pendingProductId;
		private static GameObject pendingSource;
		// The button a paid purchase flies its rewards from; set only while it is given.
		private static GameObject deliverySource;

		/// <summary>
		/// Builds the store with the shop's products. The store answers on a later frame; until then
		/// no purchase can start and GetShopPrices returns null. Later calls do nothing.
		/// </summary>
		public static void Initialise()
		{
			if (storeController != null || initialising)
			{
				return;
			}

			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach (string productId in storeProducts)
			{
				builder.AddProduct(productId, productId == "sm19_vip" ? ProductType.NonConsumable : ProductType.Consumable);
			}

			initialising = true;
			UnityPurchasing.Initialize(listener, builder);
		}

		/// <summary>
		/// Asks the store to sell the product. Nothing is given here: the store's paid answer gives
		/// it (ProcessPurchase), a declined one only clears the pending purchase.
		/// </summary>
		public static void PurchaseInAppProduct(string productId, GameObject source)
		{
			if (storeController == null)
			{
				Game.LogConsole("Shop.PurchaseInAppProduct() - store not initialised, " + productId);
				Helpers.ShowToast(Translation.GetText("dialog-error"));
				Initialise();
				return;
			}

			// One purchase at a time: a second tap while the store is answering is ignored.
			if (pendingProductId != null)
			{
				return;
			}

			Product product = storeController.products.WithID(productId);
			if (product == null || !product.availableToPurchase)
			{
				Game.LogConsole("Shop.PurchaseInAppProduct() - product not available, " + productId);
				Helpers.ShowToast(Translation.GetText("dialog-error"));
				return;
			}

			pendingProductId = productId;
			pendingSource = source;
			// Cleared by the grant (Game.AddSMCredits, Game.AddVIP) or by a failed purchase.
			PlayerPrefs.SetString("pendingpurchase", productId);
			PlayerPrefs.Save();

			UI.GetInstance().ShowGenericLoading();
			storeController.InitiatePurchase(product);
		}

		/// <summary>
		/// Gives a product's contents: credits, club points, cash for the managed club, VIP. Callers
		/// are the store's paid answer and the first-commit grants (China payment SDK, Facebook invite
		/// reward). restored: the store delivers a purchase again that was paid but not finished
		/// (no reward animation). saveGame: the career is saved afterwards, as cash and club points
		/// live in the save.
		/// </summary>
		public static void GivePurchasedProduct(string productId, bool restored, bool saveGame)
		{
			GameObject source = restored ? null : deliverySource;
			deliverySource = null;

			ShopProduct product = GetContents(productId);
			if (product == null)
			{
				Game.LogConsole("Shop.GivePurchasedProduct() - unknown product " + productId);
				return;
			}

			Game game = Game.instance;
			bool careerLoaded = Game.GetCurrentUserClub(0) != null;

			if (product.VIP)
			{
				game.AddVIP(source);
			}

			if (product.Credits > 0)
			{
				game.AddSMCredits(product.Credits, source);
			}

			if (product.ClubPoints > 0)
			{
				game.AddClubPoints(product.ClubPoints);
				if (careerLoaded)
				{
					UI.GetInstance().UpdateClubPointsBlobs();
				}
				if (source != null)
				{
					UI.GetInstance().DrawTokensFlying(source);
				}
			}

			if (product.CashAmount > 0)
			{
				if (careerLoaded)
				{
					AddCash(game.GetCashAmount(product.CashAmount), source);
				}
				else
				{
					Game.LogConsole("Shop.GivePurchasedProduct() - no managed club, cash not given for " + productId);
				}
			}

			// Buying the limited-time offer ends it.
			if (product.SpecialOffer)
			{
				ModalController.Instance().updateShopOfferDateAfterPurchase();
			}

			if (careerLoaded)
			{
				UI.GetInstance().UpdateTopBar();
				UI.GetInstance().updateBottomBar();
				if (saveGame)
				{
					Save.SaveData(Save.currentSlot, true);
				}
			}
		}

		/// <summary>
		/// Buys cash for the managed club with credits. Without enough credits nothing is taken or
		/// given, and the shop opens on the credits tab.
		/// </summary>
		public static void GiveCashInjection(double amount, GameObject source, short creditCost)
		{
			if (!TakeCredits(creditCost))
			{
				return;
			}

			AddCash((float)amount, source);

			UI.GetInstance().UpdateTopBar();
			UI.GetInstance().updateBottomBar();
			Save.SaveData(Save.currentSlot, true);
		}

		/// <summary>
		/// Buys club points with credits. Without enough credits nothing is taken or given, and the
		/// shop opens on the credits tab.
		/// </summary>
		public static void GiveClubPoints(int clubPoints, int creditsToTake, GameObject source)
		{
			if (!TakeCredits(creditsToTake))
			{
				return;
			}

			Game.instance.AddClubPoints(clubPoints);
			UI.GetInstance().UpdateClubPointsBlobs();
			if (source != null)
			{
				UI.GetInstance().DrawTokensFlying(source);
			}

			UI.GetInstance().UpdateTopBar();
			UI.GetInstance().updateBottomBar();
			Save.SaveData(Save.currentSlot, true);
		}

		/// <summary>
		/// The store's price text by product id, or null until the store has answered.
		/// </summary>
		public static Dictionary<string, string> GetShopPrices()
		{
			if (storeController == null)
			{
				return null;
			}

			Dictionary<string, string> prices = new Dictionary<string, string>();
			foreach (Product product in storeController.products.all)
			{
				if (product.availableToPurchase)
				{
					prices[product.definition.id] = product.metadata.localizedPriceString;
				}
			}
			return prices;
		}

		/// <summary>
		/// Average rating of the managed club's best players (numPlayers of them), which scales the
		/// shop's cash amounts and picks the spotlight players. 0 without a managed club.
		/// </summary>
		public static float AverageTeamRatingForShopPrices(int numPlayers = 15)
		{
			ManagedClub managedClub = Game.GetCurrentUserClub(0);
			if (managedClub == null)
			{
				return 0f;
			}

			List<int> topPlayers = Club.GetTopPlayers(managedClub.ClubID, numPlayers);
			if (topPlayers == null || topPlayers.Count == 0)
			{
				return 0f;
			}

			float total = 0f;
			for (int i = 0; i < topPlayers.Count; i++)
			{
				total += Player.GetRating(topPlayers[i]);
			}
			return total / topPlayers.Count;
		}

		private static ShopProduct GetContents(string productId)
		{
			string key = productId;
			if (key.StartsWith("sm19_"))
			{
				key = key.Substring("sm19_".Length);
			}
			else if (key.StartsWith("cyberio_"))
			{
				key = key.Substring("cyberio_".Length);
			}

			ShopProduct product;
			return contents.TryGetValue(key, out product) ? product : null;
		}

		private static bool TakeCredits(int credits)
		{
			if (Game.instance.SMCredits - credits < 0)
			{
				UI.GetInstance().ChangeScreen(8, ShopScreen.ScreenTypes.Credits);
				return false;
			}

			Game.instance.RemoveSMCredits(credits);
			return true;
		}

		// Cash goes to the current balance sheet as other income and into the budgets.
		private static void AddCash(float cash, GameObject source)
		{
			Game game = Game.instance;
			game.ManagedClub[game.g_currUser].BalanceSheet[game.ManagedClub[game.g_currUser].CurrentBalanceSheet].OtherIncome += cash;
			Helpers.AddToBudgets(cash);

			if (source != null)
			{
				UI.GetInstance().DrawCashFlying(source);
			}
		}

		private class StoreListener : IStoreListener
		{
			public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
			{
				initialising = false;
				storeController = controller;
				Game.LogConsole("Shop - store initialised with " + controller.products.all.Length + " products");
			}

			public void OnInitializeFailed(InitializationFailureReason error)
			{
				initialising = false;
				Game.LogConsole("Shop - store failed to initialise: " + error);
			}

			/// <summary>
			/// The store's paid answer: the only place a store product is given.
			/// </summary>
			public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
			{
				string productId = e.purchasedProduct.definition.id;
				// A paid purchase the player did not just start is one the store delivers again.
				bool restored = productId != pendingProductId;

				if (!restored)
				{
					deliverySource = pendingSource;
					pendingProductId = null;
					pendingSource = null;
					UI.GetInstance().HideGenericLoading();
				}

				GivePurchasedProduct(productId, restored, true);

				if (PlayerPrefs.GetString("pendingpurchase") == productId)
				{
					PlayerPrefs.DeleteKey("pendingpurchase");
					PlayerPrefs.Save();
				}
				return PurchaseProcessingResult.Complete;
			}

			public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
			{
				Game.LogConsole("Shop - purchase failed: " + (product != null ? product.definition.id : "unknown") + ", " + reason);

				pendingProductId = null;
				pendingSource = null;
				if (PlayerPrefs.HasKey("pendingpurchase"))
				{
					PlayerPrefs.DeleteKey("pendingpurchase");
					PlayerPrefs.Save();
				}

				UI.GetInstance().HideGenericLoading();
				if (reason != PurchaseFailureReason.UserCancelled)
				{
					Helpers.ShowToast(Translation.GetText("dialog-error"));
				}
			}
		}
	}
}
