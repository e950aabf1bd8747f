// The game scene's canvas, built in code: the currency panel, the menu screens GameManager names, the
// HUD, the popups and the UI prefabs, each with the names the scripts look up and every public
// handler wired to the button, toggle, slider or pointer event of its screen.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using ES = UnityEngine.EventSystems;

namespace VelnoLia.TunnelRush
{
    public static partial class GameScene
    {
        /// <summary>
        /// Seven parallel tables for the game modes, read by index in BuildMainMenu, so all three
        /// must keep the same length and order. Each key builds three names: for "Left" they are
        /// the GameManager sprite field imgLeftMode, the button object LeftModeButton and the
        /// GameModeSelector field gmb_LeftMode.
        /// </summary>
        static readonly string[] ModeKeys = { "Touch", "Gyro", "Left", "Right", "Switch", "Reverse", "Hard" };
        static readonly string[] ModeTitles = { "Touch Mode", "Gyro Mode", "Left Only Mode", "Right Only Mode", "Switch Mode", "Reverse Mode", "Hard Mode" };
        /// <summary>
        /// The unlockRequiredDistance of each mode button, by the same index as ModeKeys. Touch and
        /// Gyro get 0, and Hard needs 25000.
        /// </summary>
        static readonly int[] ModeUnlocks = { 0, 0, 5000, 5000, 15000, 20000, 25000 };

        /// <summary>
        /// Builds the whole canvas under one root. GameManager and ShipsManager must already be in
        /// the scene, because both are found here by type. The shield bubble is only passed through
        /// to the HUD.
        /// </summary>
        static void BuildCanvas(GameObject shieldBubble)
        {
            // FindObjectOfType yields null when no such object exists, so a missing GameManager
            // surfaces as an exception at gm.UICamera just below.
            var gm = UnityEngine.Object.FindObjectOfType<GameManager>();
            var ships = UnityEngine.Object.FindObjectOfType<ShipsManager>();

            // A camera canvas: 100 units in front of GameManager's UI camera, scaled to fill its view,
            // so that the flying currency icons can aim at the counters through that camera.
            var canvas = NewUI("Canvas", null, typeof(Canvas));
            // 720 is the reference height that the scale formula divides by. The 405 width fills
            // the view only at a 9:16 aspect.
            canvas.sizeDelta = new Vector2(405, 720);
            Transform cam = gm.UICamera.transform;
            // The 100 here must match the 200 (2 × 100) in the scale formula, or the canvas no
            // longer fits the view exactly.
            canvas.position = cam.position + cam.rotation * new Vector3(0, 0, 100f);
            canvas.rotation = cam.rotation;
            // The visible height at distance d is 2·d·tan(fov/2), spread over 720 canvas units.
            // For a 60° field of view: 200 × tan 30° ≈ 115.5 world units, and 115.5 / 720 ≈ 0.160
            // per canvas unit.
            canvas.localScale = Vector3.one * (200f * (float)Math.Tan(gm.UICamera.fieldOfView * 0.5f * Mathf.Deg2Rad) / 720f);
            // Created before the menus because BuildMainMenu, BuildLeaderboards and BuildHUD each
            // hand it one of their tutorial panels.
            var tuto = NewUI("TutoManager", canvas).gameObject.AddComponent<TutoManager>();

            // Gems, gold, lives with the battery icon and the refill timer (VariablesUI's children).
            var vars = NewUI("VariablesPanel", canvas);
            // The Set calls below put each widget into the VariablesUI field named by the string,
            // so the strings must match its members exactly.
            var vui = vars.gameObject.AddComponent<VariablesUI>();
            // The counter text is a child of its icon image, not a sibling.
            NewText("SpacegemsText", NewImage("Spacegems", vars).transform, "0");
            NewText("GoldText", NewImage("Gold", vars).transform, "0");
            var lifes = NewUI("Lifes", vars);
            NewText("LifesText", lifes, "0");
            Set(vui, "BatteryImage", NewImage("Battery", lifes));
            NewText("TimerText", NewImage("Timer", lifes).transform, "0:00");
            // Three battery states, indexed 0 = empty, 1 = low, 2 = full.
            Set(vui, "BatterySprite0", Sprite.Blank("BatteryEmpty"));
            Set(vui, "BatterySprite1", Sprite.Blank("BatteryLow"));
            Set(vui, "BatterySprite2", Sprite.Blank("BatteryFull"));
            Set(gm, "variablesPanel", vars);

            // The builders depend on this order. BuildShop finds MainMenu, and BuildOptions finds
            // RestartMenu/ShareGif. BuildPopups then finds OptionsMenu, which BuildOptions must
            // already have made. Moving a call earlier makes its Find return null.
            var menus = NewUI("MenuSystem", canvas, typeof(MenuSystem));
            BuildMainMenu(menus, gm, ships, tuto);
            BuildRunMenus(menus, gm);
            BuildShop(menus, gm);
            BuildOptions(menus, gm);
            BuildPopups(menus, gm);
            BuildHUD(menus, gm, tuto, shieldBubble);

            // The flying gem and gold icons of the counters, pooled under the canvas.
            var flying = NewUI("FlyingCurrency", canvas);
            // Runs twice, building one flying-icon prefab and one pool for each currency.
            foreach (string icon in new[] { "SpacegemUI", "GoldUI" })
            {
                // The prefab sits under Prefabs, not under the canvas, so only the pooled copies
                // appear.
                var prefab = NewImage(icon, Prefabs).gameObject;
                // The nested "types" enum of CurrencyObjectUI gets 1 for GoldUI and 0 for
                // SpacegemUI.
                Set(prefab.AddComponent<CurrencyObjectUI>(), "type", NestedEnum(typeof(CurrencyObjectUI), "types", icon == "GoldUI" ? 1 : 0));
                // This gives the VariablesUI fields PREFAB_SpacegemUI and PREFAB_GoldUI.
                Set(vui, "PREFAB_" + icon, prefab);
                // Not expandable: a big gain flies as many icons as the pool holds, as VariablesUI expects.
                AddPool(prefab, flying, 30).poolExpandable = false;
            }

            // The CanvasGroup is added together with the object, before InfoPopup, so it is
            // already there when InfoPopup is attached.
            var popup = NewUI("InfoPopup", canvas, typeof(CanvasGroup)).gameObject.AddComponent<InfoPopup>();
            Set(popup, "text", NewText("InfoText", popup.transform, ""));

            // RateApp's first child is its dialog.
            var rate = NewImage("RateApp", canvas).gameObject.AddComponent<RateApp>();
            // Everything the player sees of the prompt sits inside this dialog. The three buttons
            // each call their own RateApp handler.
            var dialog = NewImage("RateDialog", rate.transform).transform;
            NewText("RateText", dialog, "Enjoying the ride? Rate the game!");
            NewButton("RateAppRate", dialog, "Rate", rate.OnRateClick);
            NewButton("RateAppLater", dialog, "Later", rate.OnLaterClick);
            NewButton("RateAppNever", dialog, "Never", rate.OnNeverClick);

            // Last, so it covers everything; GameManager finds it by name and fades it.
            var fade = NewImage("ScreenFade", canvas);
            // Black, so a full CanvasGroup alpha blacks out the screen and alpha 0 reveals it.
            fade.color = Color.black;
            fade.gameObject.AddComponent<CanvasGroup>();
        }

        /// <summary>
        /// Fills the main menu: the navigation buttons, mode selection, ship selection,
        /// leaderboards, the friend-request flow and the ad offer.
        /// </summary>
        static void BuildMainMenu(Transform menus, GameManager gm, ShipsManager ships, TutoManager tuto)
        {
            var main = NewPage("MainMenu", menus);
            // The selected ship is displayed before GameManager handles the play click, in that
            // order.
            NewButton("PlayButton", main, "Play", () => { ships.displaySelectedShip(); gm.OnPlayButtonClick(); });
            NewButton("ShopButton", main, "Shop", gm.ShowShopMenu);
            NewButton("OptionsButton", main, "Options", gm.ShowOptionsMenu);
            NewButton("GPLeaderboardsButton", main, "Leaderboards", gm.showLeaderboard);
            NewButton("GPAchievementsButton", main, "Achievements", gm.showAchievements);
            // Every button here goes through NewButton, which wires the given handler to onClick.
            NewButton("MoreGamesButton", main, "More games", gm.btn_MoreGames);

            // The seven mode buttons; GameModeSelector adds their click listeners in its Start.
            var selector = NewUI("GameModes", main).gameObject.AddComponent<GameModeSelector>();
            // For "Hard" (i = 6) this reads imgHardMode, names the button HardModeButton, sets
            // unlockRequiredDistance to 25000 and fills gmb_HardMode.
            for (int i = 0; i < ModeKeys.Length; i++)
            {
                // If GameManager's sprite field is null, NewImage below falls back to a blank
                // sprite named "Image".
                var art = (Sprite)Get(gm, "img" + ModeKeys[i] + "Mode");
                var b = NewImage(ModeKeys[i] + "ModeButton", selector.transform);
                b.gameObject.AddComponent<Button>();
                var gmb = b.gameObject.AddComponent<GameModeButton>();
                Set(gmb, "selectedSprite", Sprite.Blank("ModeButtonSelected"));
                Set(gmb, "unlockRequiredDistance", ModeUnlocks[i]);
                // The children ModeName, Image, Record, Desc, Unlocked, Lock and LockText are the
                // names each GameModeButton works with. The same first four names appear on the
                // start menu.
                NewText("ModeName", b.transform, ModeTitles[i]);
                NewImage("Image", b.transform, art);
                NewText("Record", b.transform, "");
                NewText("Desc", b.transform, "");
                NewText("Unlocked", b.transform, "NEW!");
                NewImage("Lock", b.transform);
                NewText("LockText", b.transform, "");
                Set(selector, "gmb_" + ModeKeys[i] + "Mode", gmb);
            }
            // Added after the seven buttons, so it is the selector's last child and draws over
            // them.
            var tutoModes = NewImage("TutoGameModes", selector.transform).transform;
            NewText("TutoGameModesText", tutoModes, "A new mode is unlocked: pick it!");
            Set(tuto, "panel_TutoGameModes", tutoModes.gameObject);

            // Ship selector with the gem/gold payment and the Facebook page payment.
            var shipSel = NewUI("ShipSelector", main);
            NewButton("PrevShipButton", shipSel, "<", ships.previousShip);
            NewButton("NextShipButton", shipSel, ">", ships.nextShip);
            // The payment panel holds one button per currency inside Panel_Options. Their "0"
            // labels are placeholders for the price.
            var gg = NewImage("ShipPayment", shipSel).gameObject.AddComponent<GoldGemPaymentButton>();
            var opts = NewUI("Panel_Options", gg.transform);
            NewButton("BuyShipGems", NewImage("BtnSpacegems", opts).transform, "0", gg.OnSpacegemsClick);
            NewButton("BuyShipGold", NewImage("BtnGold", opts).transform, "0", gg.OnGoldClick);
            var like = NewImage("ShipFacebookPayment", shipSel).gameObject.AddComponent<PaymentButtonFacebookLike>();
            NewButton("LikePageButton", like.transform, "Like our page to unlock", like.OnShowPageClick);
            // ShipsManager gets both payment widgets, the currency one and the page-like one.
            Set(ships, "paymentButton", gg);
            Set(ships, "paymentButtonFacebook", like);

            BuildLeaderboards(main, tuto);

            // Spacegem requests to chosen Facebook friends, and gifts.
            var request = NewImage("RequestSpacegems", main).gameObject.AddComponent<RequestSpacegemsUI>();
            // These two buttons sit on the main menu itself, so they stay reachable while the
            // request panel below is hidden.
            NewButton("AskGemsButton", main, "Ask friends for gems", request.Show);
            NewButton("SendGemsButton", main, "Send gems to friends", FacebookManager.SendSpacegems);
            // The friend selector holds a login panel, a scrolling grid, a loading label and a
            // select-all button, all directly under it.
            var friendSel = NewUI("FriendSelector", request.transform).gameObject.AddComponent<FacebookFriendSelector>();
            var fbPanel = NewUI("Panel_FacebookLogin", friendSel.transform);
            NewText("FriendsLoginText", fbPanel, "Log in to pick your friends");
            NewFacebookLogin("FriendsFBLogin", fbPanel);
            NewScroll("FriendGrid", NewUI("GridMask", friendSel.transform), "FriendGridContent");
            NewText("Img_Loading", friendSel.transform, "Loading...");
            var all = NewButton("BtnSelectAll", friendSel.transform, "Select all", friendSel.SelectAllClicked);
            // Hidden until FacebookFriendSelector shows it: every listed friend selected.
            NewText("Check", all.transform, "[x]").gameObject.SetActive(false);
            NewButton("SendRequestButton", request.transform, "Send request", request.SendClicked);
            NewButton("RequestCloseButton", request.transform, "Close", request.Hide);
            // Hidden only after all its children exist. Show re-opens it.
            request.gameObject.SetActive(false);

            // The template for each friend entry, kept under Prefabs.
            var friendButton = NewImage("FriendButton", Prefabs);
            // Bound to the prefab's own script, the click is re-targeted to each copy's.
            var fsb = friendButton.gameObject.AddComponent<FacebookFriendSelectorButton>();
            friendButton.gameObject.AddComponent<Button>().onClick.AddListener(fsb.toggleSelected);
            NewText("Check", friendButton.transform, "[x]");
            NewText("Name", friendButton.transform, "");
            // Picture is a RawImage, so it can show a downloaded texture rather than a sprite.
            NewUI("Picture", friendButton.transform, typeof(RawImage));
            Set(friendSel, "prefab_FriendButton", friendButton.gameObject);

            // Shown on each main menu when a rewarded ad is ready (+10 gems).
            var offer = NewButton("SpecialOfferButton", main, "Free gems!", null);
            var offerScript = offer.gameObject.AddComponent<SpecialOfferButton>();
            offer.onClick.AddListener(offerScript.btn_clicked);
            offer.gameObject.AddComponent<PingPongScale>();
            // Registered once at build time. The lambda captures offerScript, so every
            // ShowingMainMenu event calls Display(1f) on this same instance.
            EventsManager.AddListner(EventsManager.Events.ShowingMainMenu, () => offerScript.Display(1f));
        }

        /// <summary>
        /// Builds the leaderboard panel inside the main menu, with its filters, login buttons,
        /// refresh, tutorial panel and the three row prefabs it instantiates.
        /// </summary>
        static void BuildLeaderboards(Transform main, TutoManager tuto)
        {
            var lb = NewUI("Leaderboards", main).gameObject.AddComponent<UILeaderboardsManager>();
            Transform l = lb.transform;
            // The label for the mode whose board is shown.
            Set(lb, "txtGameMode", NewText("LbGameMode", l, ""));
            // Each pair shows the current choice; a tap switches to the other.
            Set(lb, "weeklyButton", NewButton("WeeklyButton", l, "Weekly", () => lb.setIsWeekly(false)));
            Set(lb, "allTimeButton", NewButton("AllTimeButton", l, "All time", () => lb.setIsWeekly(true)));
            Set(lb, "worldButton", NewButton("WorldButton", l, "World", () => lb.setIsFriends(true)));
            Set(lb, "friendsButton", NewButton("FriendsButton", l, "Friends", () => lb.setIsFriends(false)));
            Set(lb, "listScrollRect", NewScroll("LeaderboardList", l, "LeaderboardContent"));
            Set(lb, "imgLoading", NewText("LbLoading", l, "Loading...").gameObject);
            // Each login control is handed over as a GameObject rather than a Button, since only
            // its visibility is switched.
            Set(lb, "playfabLoginButton", NewButton("LbPlayFabLogin", l, "Connect", lb.PlayfabLogin).gameObject);
            Set(lb, "facebookLoginButton", NewFacebookLogin("LbFacebookLogin", l).gameObject);
            var invite = NewButton("LbInviteFriends", l, "Invite friends", null);
            invite.onClick.AddListener(invite.gameObject.AddComponent<BtnInviteFriends>().OnClicked);
            Set(lb, "inviteFriendsButton", invite.gameObject);
            // The game's own EventTrigger: a reload that redraws the lists as a PlayFab login does.
            var reload = NewButton("LbRefreshButton", l, "Refresh", null);
            // global:: picks the game's EventTrigger from the global namespace, not Unity's
            // EventSystems one that NewPointer reaches through the ES alias.
            var trigger = reload.gameObject.AddComponent<global::EventTrigger>();
            trigger.myEvent = EventsManager.Events.PlayFabLoggedIn;
            // A tap raises PlayFabLoggedIn, so every listener of that event runs as if a login had
            // just finished.
            reload.onClick.AddListener(trigger.TriggerEvent);
            var tutoLb = NewImage("TutoLeaderboards", l).transform;
            NewText("TutoLeaderboardsText", tutoLb, "Switch weekly/all time and world/friends here!");
            Set(tuto, "panel_TutoLeaderboards", tutoLb.gameObject);

            // Row prefabs: world and friend rows, and the separator whose first child is its label.
            var world = NewImage("LeaderboardWorldUI", Prefabs);
            world.gameObject.AddComponent<LeaderboardWorldUI>();
            foreach (string c in new[] { "Rank", "Nickname", "Distance" }) NewText(c, world.transform, "");
            var friend = NewImage("LeaderboardFriendUI", Prefabs);
            var fui = friend.gameObject.AddComponent<LeaderboardFriendUI>();
            foreach (string c in new[] { "Rank", "Nickname", "RealName", "Distance" }) NewText(c, friend.transform, "");
            // The friend picture is a RawImage named Image, with its Frame image as a child.
            NewImage("Frame", NewUI("Image", friend.transform, typeof(RawImage)));
            // Fills frameRank1, frameRank2, frameRank3 and frameRankDefault.
            foreach (string f in new[] { "1", "2", "3", "Default" }) Set(fui, "frameRank" + f, Sprite.Blank("FrameRank" + f));
            // The separator carries a LayoutElement so the list layout can size it.
            var sep = NewUI("LeaderboardSeparator", Prefabs, typeof(LayoutElement), typeof(LeaderboardSeparator));
            NewText("Label", sep, "");
            Set(lb, "prefabWorldElement", world.gameObject);
            Set(lb, "prefabFriendElement", friend.gameObject);
            Set(lb, "prefabLeaderboardSeparator", sep.gameObject);
        }

        /// <summary>
        /// Builds the three screens around a run: start, pause and crash.
        /// </summary>
        static void BuildRunMenus(Transform menus, GameManager gm)
        {
            var start = NewPage("StartMenu", menus, typeof(StartMenu));
            NewText("ModeName", start, "");
            NewImage("Image_GameMode", start);
            NewText("Record", start, "");
            NewText("Desc", start, "");
            var tip = NewText("Tip", start, "");
            // RandomTip receives its five tips as a string array.
            Set(tip.gameObject.AddComponent<RandomTip>(), "tips", new[] {
                "Hold the left or right of the screen to steer.",
                "Slow motion gives you time to find the gap.",
                "A shield absorbs one crash.",
                "Buy power-ups with gold in the shop.",
                "Fly further to unlock new modes." });
            // Start launches the run, and Back closes the panel without starting.
            NewButton("StartButton", start, "Start", gm.StartGame);
            NewButton("StartCloseButton", start, "Back", gm.CloseStartPanel);

            var pause = NewPage("PauseMenu", menus);
            NewText("PauseText", pause, "PAUSED");
            NewButton("ResumeButton", pause, "Resume", gm.ResumeGame);

            // The continue button is the restart menu's only PaymentButton.
            var restart = NewPage("RestartMenu", menus);
            NewText("CrashText", restart, "CRASHED!");
            NewButton("RestartButton", restart, "Restart", gm.OnRestartButtonClick);
            NewButton("HomeButton", restart, "Home", gm.OnHomeButtonClick);
            // Shows a gem price and an ad option in one panel, through NewPayment.
            NewPayment("ContinuePayment", restart, "Continue", "ContinueGems", "ContinueAd");
            // BuildOptions looks this object up by the path RestartMenu/ShareGif, so renaming it
            // or moving it out of RestartMenu breaks that lookup.
            NewText("ShareGif", restart, "Your crash was recorded as a GIF.");
        }

        // The popups over the other screens: lives, money, lag and nickname.
        static void BuildPopups(Transform menus, GameManager gm)
        {
            // GameManager finds the two payment buttons by name and sets their prices.
            var noLifes = NewPage("NoLifesMenu", menus);
            // All four popups are full NewPage screens, so MenuScreen switches them like any other
            // menu.
            NewText("NoLifesText", noLifes, "Out of lives! One comes back every 8 minutes.");
            NewPayment("PaymentButton_2Lifes", noLifes, "+5 lives", "BuyLivesGems", "BuyLivesAd");
            NewPayment("PaymentButton_Refill", noLifes, "Refill lives", "RefillLivesGems", "RefillLivesAd");
            NewButton("LivesCloseButton", noLifes, "Close", gm.CloseLifesPanel);

            var noMoney = NewPage("NoMoneyMenu", menus);
            NewText("NoMoneyText", noMoney, "Not enough money!");
            // Closes this popup first, then opens the shop.
            NewButton("NoMoneyShopButton", noMoney, "Go to the shop", () => { gm.CloseNoMoneyMenu(); gm.ShowShopMenu(); });
            NewButton("NoMoneyCloseButton", noMoney, "Close", gm.CloseNoMoneyMenu);

            var lag = NewPage("LagMenu", menus);
            NewText("LagText", lag, "The game seems slow. Turn off the bloom effect?");
            // Depends on BuildOptions having run. NewPage added the OptionsMenu component there,
            // so GetComponent finds it.
            var options = menus.Find("OptionsMenu").GetComponent<OptionsMenu>();
            // Bloom is switched off before the popup is closed.
            NewButton("TurnOffBloomButton", lag, "Turn off bloom", () => { options.TurnOffBloom(); gm.CloseLagMenu(); });
            NewButton("LagCloseButton", lag, "No thanks", gm.CloseLagMenu);

            // NicknameMenu sits on the screen itself, and its Send and Close handlers are wired
            // below.
            var nick = NewPage("NicknameMenu", menus, typeof(NicknameMenu));
            var panel = NewImage("Panel", nick).transform;
            NewText("CurrentNickname", panel, "");
            NewText("Error", panel, "");
            // The InputField is added on an image, which serves as its background.
            var input = NewImage("NicknameInput", panel).gameObject.AddComponent<InputField>();
            var nm = nick.GetComponent<NicknameMenu>();
            NewButton("SendNicknameButton", panel, "Send", nm.Send);
            NewButton("NicknameCloseButton", panel, "Close", nm.Close);
            Set(nm, "input", input);
            // The loading label is a child of the screen, not of Panel, so it is not a child of
            // the panel with the input.
            Set(nm, "panelLoading", NewText("NicknameLoading", nick, "Sending...").gameObject);
        }

        /// <summary>
        /// Builds the shop: gold bought with gems, power-ups bought with gold, store gem packs and
        /// remove-ads, all in one scrolling list.
        /// </summary>
        static void BuildShop(Transform menus, GameManager gm)
        {
            // Purchaser sits on the screen itself: a failed purchase switches the shop off.
            var shopMenu = NewPage("ShopMenu", menus, typeof(Shop), typeof(Purchaser));
            var shop = shopMenu.GetComponent<Shop>();
            var buyer = shopMenu.GetComponent<Purchaser>();
            NewText("ShopTitle", shopMenu, "SHOP");
            var scroll = NewScroll("ShopList", shopMenu, "ShopContent");
            Set(shop, "listScrollRect", scroll);
            // Every shop entry goes into the content object that NewScroll created.
            Transform c = scroll.content;
            NewButton("BuyGold30", c, "30 gold for 5 gems", shop.BuyGold_30);
            NewButton("BuyGold70", c, "70 gold for 10 gems", shop.BuyGold_70);
            NewButton("BuyGold150", c, "150 gold for 20 gems", shop.BuyGold_150);
            NewButton("BuyGold400", c, "400 gold for 50 gems", shop.BuyGold_400);
            NewButton("BuyGold1000", c, "1000 gold for 100 gems", shop.BuyGold_1000);
            // The power-up type value is 0 for slow motion and 1 for shield, converted to
            // PowerUpShopButton's nested PowerUp enum.
            NewPowerUpShop(NewButton("BuySlowMo", c, "Slow motion for 50 gold", shop.BuySlowMo), "SlowMoOwned", 0);
            NewPowerUpShop(NewButton("BuyShield", c, "Shield for 50 gold", shop.BuyShield), "ShieldOwned", 1);

            // Gem packs and remove-ads: the store's prices fill them in and make them tappable.
            string[] packs = { "100", "300", "700", "1500", "4000" };
            // Parallel to packs. For i = 0 this builds BuyGems100, labelled "100 gems", and fills
            // txtGems_100 and btnGem_100 on the Purchaser.
            UnityAction[] buys = { buyer.BuyGems_100, buyer.BuyGems_300, buyer.BuyGems_700, buyer.BuyGems_1500, buyer.BuyGems_4000 };
            for (int i = 0; i < packs.Length; i++)
                NewStoreButton(buyer, "BuyGems" + packs[i], c, packs[i] + " gems", buys[i], "txtGems_" + packs[i], "btnGem_" + packs[i]);
            // There are two remove-ads buttons. This one is in the shop list (fields suffixed 1),
            // and the next is on the main menu (suffixed 2), which must already exist.
            NewStoreButton(buyer, "RemoveAdsButton", c, "Remove ads", buyer.BuyRemoveAds, "txtRemoveAds1", "btnRemoveAds1");
            NewStoreButton(buyer, "RemoveAdsMainButton", menus.Find("MainMenu"), "No ads", buyer.BuyRemoveAds, "txtRemoveAds2", "btnRemoveAds2");
            // Calls InitializePurchasing again, so a failed price load can be retried.
            NewButton("RetryStoreButton", c, "Reload prices", buyer.InitializePurchasing);
            // An iOS-only restore entry: DisableOnPlatform switches it off on Android.
            var restore = NewText("RestorePurchases", c, "Restore purchases");
            // Only a Text, with no button or handler. DisableOnPlatform is told to act on Android.
            restore.gameObject.AddComponent<DisableOnPlatform>().Android = true;
            // The shop closes through the Purchaser, not through GameManager.
            NewButton("ShopCloseButton", shopMenu, "Close", buyer.closeShop);
        }

        /// <summary>
        /// Turns an existing shop button into a power-up entry. The count text is a child named by
        /// the caller, starting at "3", and the power-up kind comes from the nested PowerUp enum.
        /// </summary>
        static void NewPowerUpShop(Button b, string count, int type)
        {
            var p = b.gameObject.AddComponent<PowerUpShopButton>();
            Set(p, "txtQte", NewText(count, b.transform, "3"));
            Set(p, "type", NestedEnum(typeof(PowerUpShopButton), "PowerUp", type));
        }

        /// <summary>
        /// A store-backed button. It starts non-interactable with a "..." price child, and the
        /// Purchaser gets both the button and its price Text through the two named fields.
        /// </summary>
        static void NewStoreButton(Purchaser buyer, string name, Transform parent, string label, UnityAction buy, string txtField, string btnField)
        {
            var b = NewButton(name, parent, label, buy);
            b.interactable = false;
            Set(buyer, btnField, b);
            Set(buyer, txtField, NewText("Price", b.transform, "..."));
        }

        /// <summary>
        /// Builds the options screen: audio, graphics, gyro, account and links, plus a debug panel
        /// and a credits overlay. Every control is handed to OptionsMenu.
        /// </summary>
        static void BuildOptions(Transform menus, GameManager gm)
        {
            var page = NewPage("OptionsMenu", menus, typeof(OptionsMenu));
            var o = page.GetComponent<OptionsMenu>();
            NewText("OptionsTitle", page, "OPTIONS");
            var sound = NewButton("SoundButton", page, "Sound", o.SoundClick);
            // Each "(muted)" marker is a child of its button. OptionsMenu gets the marker object
            // to show or hide.
            Set(o, "soundMuted", NewText("SoundMuted", sound.transform, "(muted)").gameObject);
            var music = NewButton("MusicButton", page, "Music", o.MusicClick);
            Set(o, "musicMuted", NewText("MusicMuted", music.transform, "(muted)").gameObject);
            var push = NewImage("PushToggle", page).gameObject.AddComponent<Toggle>();
            NewText("Text", push.transform, "Push notifications");
            // Set before the listener is added, so this initial value does not call
            // OnPushToggleValueChanged at build time.
            push.isOn = true;
            push.onValueChanged.AddListener(o.OnPushToggleValueChanged);
            Set(o, "pushToggle", push);
            NewText("BloomLabel", page, "Bloom");
            // The starting labels Medium, High and On are only initial text. OptionsMenu holds the
            // buttons and can relabel them.
            Set(o, "btn_Bloom", NewButton("BloomButton", page, "Medium", o.BloomClick));
            NewText("ViewDistanceLabel", page, "View distance");
            Set(o, "btn_ViewDistance", NewButton("ViewDistanceButton", page, "High", o.RenderDistanceClick));
            NewText("DeathRecordingLabel", page, "Death recording");
            Set(o, "btn_DeathRecorder", NewButton("DeathRecordingButton", page, "On", o.DeathRecorderClick));
            NewText("GyroLabel", page, "Gyro sensitivity");
            var gyro = NewImage("GyroSlider", page).gameObject.AddComponent<Slider>();
            // The range 0.5–2 is set before the value, and the value 1 is set before the listener,
            // so building calls no handler.
            gyro.minValue = 0.5f;
            gyro.maxValue = 2f;
            gyro.value = 1f;
            gyro.onValueChanged.AddListener(o.OnSensitivityChanged);
            Set(o, "sldr_GyroSensitivity", gyro);

            Set(o, "txtNickname", NewText("NicknameText", page, ""));
            Set(o, "btnChangeNickname", NewButton("ChangeNicknameButton", page, "Change nickname", gm.ShowNicknameMenu).gameObject);
            // This button logs in through PlayFabManager with true, not through OptionsMenu.
            Set(o, "btnConnectPlayfab", NewButton("ConnectPlayFabButton", page, "Connect", () => PlayFabManager.Login(true)).gameObject);
            Set(o, "txtFBName", NewText("FBNameText", page, ""));
            Set(o, "btnFBLogin", NewFacebookLogin("OptionsFBLogin", page).gameObject);
            Set(o, "btnFBLogout", NewButton("FBLogoutButton", page, "Log out of Facebook", o.FacebookLogout).gameObject);

            NewButton("OptionsRateButton", page, "Rate the game", o.RateGame);
            NewButton("StudioPageButton", page, "Studio page", o.SolverioStudio_FB);
            NewButton("CreditsButton", page, "Credits", o.DisplayCredits);
            NewButton("OptionsCloseButton", page, "Close", gm.CloseOptionsPanel);

            // The options mute the sound effects and the music through these mixers.
            Set(o, "sfxMixer", NewMixer("SfxMixer"));
            Set(o, "musicMixer", NewMixer("MusicMixer"));
            // The share panel the death-recording option shows sits in the restart menu.
            Set(o, "ShareGif", menus.Find("RestartMenu/ShareGif").gameObject);

            // The Test component's debug actions.
            var debug = NewUI("DebugPanel", page).gameObject.AddComponent<Test>();
            Transform d = debug.transform;
            // The amounts are fixed in the lambdas: 100 gems and 1000 gold.
            NewButton("DebugAddGems", d, "+100 gems", () => debug.addSpacegems(100));
            NewButton("DebugAddGold", d, "+1000 gold", () => debug.addGold(1000));
            NewButton("DebugDeletePrefs", d, "Delete prefs", debug.deletePrefs);
            NewButton("DebugFBLogout", d, "FB logout", debug.FacebookLogout);
            NewButton("DebugShare", d, "Share", debug.testShare);
            NewButton("DebugShare2", d, "Share 2", debug.testShare2);
            NewButton("DebugShare3", d, "Share 3", debug.testShare3);
            NewButton("DebugRequestGems", d, "Request gems", debug.TestRequestGems);
            NewButton("DebugSendGems", d, "Send gems", debug.TestSendGems);
            NewButton("DebugResolution", d, "Log resolution", debug.test);

            // Over the rest of the options while open.
            var credits = NewImage("Credits", page).transform;
            NewText("CreditsText", credits, "A game made with Unity. Music and sounds by their authors.");
            var link = NewButton("CreditsLink", credits, "Music credits", null);
            // The address opened by the link is stored on ClickableLinkUrl, and the click calls
            // its OnClick.
            var url = link.gameObject.AddComponent<ClickableLinkUrl>();
            url.url = "https://example.org/";
            link.onClick.AddListener(url.OnClick);
            NewButton("CreditsCloseButton", credits, "Close", () => credits.gameObject.SetActive(false));
            // Hidden after its children are built. DisplayCredits reaches it through creditsPanel.
            credits.gameObject.SetActive(false);
            Set(o, "creditsPanel", credits.gameObject);
        }

        /// <summary>
        /// Builds the in-run HUD under the menus: touch steering, distance and speed, the two
        /// power-up buttons, fast-forward, pause and the power-up tutorial.
        /// </summary>
        static void BuildHUD(Transform menus, GameManager gm, TutoManager tuto, GameObject shieldBubble)
        {
            // This is not a NewPage, so it has no MenuScreen. Its own CanvasGroup starts at alpha
            // 0, so it is unseen until shown.
            var hud = NewUI("HUD", menus, typeof(CanvasGroup), typeof(HUD), typeof(PowerUpsUI), typeof(InputsController));
            hud.GetComponent<CanvasGroup>().alpha = 0f;
            var input = hud.GetComponent<InputsController>();
            var pw = hud.GetComponent<PowerUpsUI>();
            // Touch zones: holding one steers that way.
            NewPointer(NewImage("LeftZone", hud).gameObject, () => input.LeftButtonDown = true, () => input.LeftButtonDown = false);
            NewPointer(NewImage("RightZone", hud).gameObject, () => input.RightButtonDown = true, () => input.RightButtonDown = false);

            var speed = NewUI("SpeedPanel", hud);
            NewText("Distance", speed, "0m");
            NewText("Speed", speed, "");
            NewText("Record", speed, "");
            // Both power-up buttons report to PowerUpsUI, and their progress bars go into
            // PB_SlowMotion and PB_Shield.
            Set(pw, "PB_SlowMotion", NewPowerUp("Button_SlowMotion", hud, "SlowMotionCount", pw.SlowMoClick));
            Set(pw, "PB_Shield", NewPowerUp("Button_Shield", hud, "ShieldCount", pw.ShieldClick));
            // The shield bubble is a world object around the ship.
            Set(pw, "shieldBubble", shieldBubble);
            NewImage("LeftArrow", hud);
            NewImage("RightArrow", hud);

            var ff = NewImage("FFButton", hud).gameObject.AddComponent<FFButton>();
            NewText("Text", ff.transform, ">>");
            // Fast-forward reacts to press and release, not to click.
            NewPointer(ff.gameObject, ff.PointerDown, ff.PointerUp);
            // PauseGame receives true.
            NewButton("PauseButton", hud, "Pause", () => gm.PauseGame(true));

            var tutoPw = NewImage("TutoPowerUps", hud).transform;
            NewText("TutoPowerUpsText", tutoPw, "Tap the left button for slow motion, the right one for a shield.");
            NewButton("TutoPowerUpsOk", tutoPw, "Got it", tuto.completeTutoPowerUps);
            Set(tuto, "panel_TutoPowerUps", tutoPw.gameObject);
        }

        /// <summary>
        /// A power-up button with a fill bar. Its fill range is 0–100, and the colour gradient runs
        /// red, yellow, green. The bar is returned so the caller can hand it to PowerUpsUI.
        /// </summary>
        static ProgressBarFilled NewPowerUp(string name, Transform parent, string count, UnityAction click)
        {
            var img = NewImage(name, parent);
            img.gameObject.AddComponent<Button>().onClick.AddListener(click);
            var bar = img.gameObject.AddComponent<ProgressBarFilled>();
            Set(bar, "maxValue", 100f);
            // The fill image is created first, so it is the button's first child. The count text
            // comes after it.
            Set(bar, "fillImage", NewImage(name + "Fill", img.transform));
            Set(bar, "imageColorGrad", Grad(Color.red, Color.yellow, Color.green));
            // The first Text below the button is the count PowerUpsUI writes.
            NewText(count, img.transform, "3");
            return bar;
        }

        // A PaymentButton: Panel_Options/BtnSpacegems (its button's label is the price), txt_OR, BtnAd.
        static PaymentButton NewPayment(string name, Transform parent, string title, string gems, string ad)
        {
            // The PaymentButton root holds a title text and Panel_Options.
            var root = NewImage(name, parent);
            var pay = root.gameObject.AddComponent<PaymentButton>();
            NewText(name + "Title", root.transform, title);
            var opts = NewUI("Panel_Options", root.transform);
            // The button is named by the caller (for example ContinueGems), and its "Text" child
            // shows the price, starting at "0".
            NewButton(gems, NewImage("BtnSpacegems", opts).transform, "0", pay.OnSpacegemsClick);
            NewText("txt_OR", opts, "or");
            // The ad option's button is likewise named by the caller, inside BtnAd.
            NewButton(ad, NewImage("BtnAd", opts).transform, "Watch an ad", pay.OnAdClick);
            return pay;
        }

        // ---- small UI helpers

        internal static RectTransform NewUI(string name, Transform parent, params Type[] components)
        {
            // Created with a RectTransform already in place, so a UI object never has a plain
            // Transform.
            var go = new GameObject(name, typeof(RectTransform));
            // With worldPositionStays false, the new object keeps its default local position,
            // rotation and scale under the parent. A null parent, as for the canvas root, leaves
            // it at the scene root.
            go.transform.SetParent(parent, false);
            foreach (Type t in components)
                go.AddComponent(t);
            // The extra components are added in the order given, before returning.
            return go.GetComponent<RectTransform>();
        }

        static Text NewText(string name, Transform parent, string text)
        {
            // Each Text lives on its own child object named by the caller.
            var t = NewUI(name, parent).gameObject.AddComponent<Text>();
            t.text = text;
            return t;
        }

        static Image NewImage(string name, Transform parent, Sprite sprite = null)
        {
            var i = NewUI(name, parent).gameObject.AddComponent<Image>();
            // With no sprite given, the image gets a blank sprite named after the object. For
            // example, NewImage("Lock", …) uses Sprite.Blank("Lock").
            i.sprite = sprite ?? Sprite.Blank(name);
            return i;
        }

        static Button NewButton(string name, Transform parent, string label, UnityAction click)
        {
            // The button sits on an image, and its label is a child named "Text".
            var b = NewImage(name, parent).gameObject.AddComponent<Button>();
            NewText("Text", b.transform, label);
            // A null click leaves the button with no listener.
            if (click != null)
                b.onClick.AddListener(click);
            return b;
        }

        // A menu screen: MenuScreen and its CanvasGroup; it starts active and unseen, and
        // GameManager's first ShowScreen leaves only the main menu up.
        static RectTransform NewPage(string name, Transform parent, params Type[] components)
        {
            // Each page is an image with a CanvasGroup at alpha 0 and a MenuScreen, followed by
            // any extra components.
            var page = NewImage(name, parent).GetComponent<RectTransform>();
            page.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            page.gameObject.AddComponent<MenuScreen>();
            // For example, the shop page gets Shop and then Purchaser, in the order passed.
            foreach (Type t in components)
                page.gameObject.AddComponent(t);
            return page;
        }

        static ScrollRect NewScroll(string name, Transform parent, string content)
        {
            // The content object is created directly under the ScrollRect and set as its content.
            var s = NewUI(name, parent).gameObject.AddComponent<ScrollRect>();
            s.content = NewUI(content, s.transform);
            return s;
        }

        static Button NewFacebookLogin(string name, Transform parent)
        {
            var b = NewButton(name, parent, "Log in with Facebook", null);
            // The FBLoginButton is added to the button itself, and its OnLoginClick becomes the
            // click handler.
            b.onClick.AddListener(b.gameObject.AddComponent<FBLoginButton>().OnLoginClick);
            return b;
        }

        /// <summary>
        /// Adds Unity's EventTrigger with one entry for pointer down and one for pointer up.
        /// </summary>
        static void NewPointer(GameObject go, UnityAction down, UnityAction up)
        {
            var trigger = go.AddComponent<ES.EventTrigger>();
            trigger.triggers.Add(NewEntry(ES.EventTriggerType.PointerDown, down));
            trigger.triggers.Add(NewEntry(ES.EventTriggerType.PointerUp, up));
        }

        static ES.EventTrigger.Entry NewEntry(ES.EventTriggerType id, UnityAction call)
        {
            var entry = new ES.EventTrigger.Entry { eventID = id };
            // The event data passed in is ignored. Only the parameterless action runs.
            entry.callback.AddListener(_ => call());
            return entry;
        }

        static AudioMixer NewMixer(string name)
        {
            // The mixer is given the name passed in.
            var mixer = new AudioMixer();
            mixer.name = name;
            return mixer;
        }

        /// <summary>
        /// Looks up the named nested enum, public or not, and converts the integer to it.
        /// </summary>
        static object NestedEnum(Type owner, string name, int value)
        {
            // For example, NestedEnum(typeof(PowerUpShopButton), "PowerUp", 1) gives the PowerUp
            // member whose value is 1. If no such nested type exists, GetNestedType returns null
            // and Enum.ToObject throws.
            return Enum.ToObject(owner.GetNestedType(name, BindingFlags.NonPublic | BindingFlags.Public), value);
        }
    }
}
