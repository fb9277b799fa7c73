/*
 * Plays the example's scenes end to end: each test creates a new Play, sends scripted input and
 * waits through Run, Use, Drag and Click, then asserts on scene objects found by name, on objects
 * got with Resolve and on the Printed log of sounds, animator notes and errors. Tests that pass
 * toGame: false start at boot and reach the game through the menu. The waits are timed to land
 * inside or after fades, holds and animations, so changing them changes what the asserts see.
 */
using System.Linq;
using Example;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.VFX;
using Xunit;
using static Play;

/// <summary>
/// One test for each thing the game does, played from the start on the example's scenes.
/// </summary>
[Collection("PlayerLoop")]
public class GameplayTests
{
    /// <summary>
    /// First throws when no object has this name, so a renamed scene object fails here rather than
    /// at an assert.
    /// </summary>
    private static Transform Find(string name) => GameHost.Find<Transform>().First(t => t.name == name);

    /// <summary>
    /// Resolved anew on each read, so it gives the balance at that moment.
    /// </summary>
    private static float Balance => Resolve<MoneyBank>().Balance.Value;

    [Fact]
    public void Boot_FadesIntoTheMainMenuThenIntoTheGame()
    {
        var play = new Play(toGame: false);
        Run("wait 3");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // 0.3 s after the click the menu is still active and by 1.3 s the game is, so the scene
        // switch falls between those times.
        Run("button Play", "wait 0.3");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Run("wait 1");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Contains("[sound] click", play.Printed);
        Assert.True(Screen.fullScreen);
        var fades = new System.Collections.Generic.List<string>();
        // The two fades start 0.2 s apart, and both callbacks must have run, in start order,
        // within the following second.
        Fader.Instance.FadeIn(() => fades.Add("in"));
        Run("wait 0.2");
        Fader.Instance.FadeOut(() => fades.Add("out"));
        Run("wait 1");
        Assert.Equal(new[] { "in", "out" }, fades);
        Assert.DoesNotContain(play.Printed, line => line.StartsWith("[exception]"));
    }

    [Fact]
    public void GameStart_InjectsTheSceneAndPlaysTheInitialMonologue()
    {
        var play = new Play(toGame: false);
        Run("wait 3", "button Play", "wait 2");
        Assert.DoesNotContain(play.Printed, line => line.StartsWith("[exception]") || line.StartsWith("[error]"));
        // Once the scene is injected, the quota label starts at 10.00 and the store price at 1.00.
        Assert.Equal("10.00", Text("QuotaText"));
        Assert.Equal("1.00", Text("StorePrice"));
        Assert.True(Find("MonologueWindow").gameObject.activeSelf);
        Assert.Equal("Дилер", Text("MonologueAuthor"));
    }

    [Fact]
    public void Player_JumpsLandsWalksAndLooks()
    {
        var play = new Play();
        var player = Find("Player");
        var start = player.position;
        Run("key Space down", "key Space up", "wait 0.5");
        Assert.True(player.position.y > start.y + 1);
        Run("wait 2");
        Assert.Equal(start.y, player.position.y, 2);
        Run("key W down", "wait 0.5");
        Assert.InRange(Find("MainCamera").localEulerAngles.x, 1f, 4f);
        Run("key W up", "wait 0.3");
        Assert.True(player.position.z > start.z + 1);
        Assert.Contains("[sound] step1", play.Printed);
        // A 100-unit horizontal move turns the pivot by 10 degrees, that is 0.1 degree per unit of
        // mouse movement.
        Run("move 100 0");
        Assert.Equal(10f, Find("CamPivot").localEulerAngles.y, 1);
        var controller = player.GetComponent<CharacterController>();
        // Holding LeftCtrl brings the controller from a height of 2 down to 1 within 0.5 s;
        // releasing it restores 2 in the same time.
        Run("key LeftCtrl down", "wait 0.5");
        Assert.Equal(1f, controller.height, 2);
        Run("key LeftCtrl up", "wait 0.5");
        Assert.Equal(2f, controller.height, 2);
    }

    [Fact]
    public void LookAndUse_HoverShowsThePanelsAndHoldingFills()
    {
        new Play();
        Run("aim PcDesk", "wait 0.6");
        var outline = GameHost.Find<Outline>().Single();
        Assert.True(outline.enabled);
        Assert.All(new[] { "NameText", "NameTextB", "NameTextC" }, label => Assert.Equal("Компьютер", Text(label)));
        Assert.Equal("Сесть за компьютер", Text("UseTextC"));
        Assert.Equal(-90f, Find("NamePanel").GetComponent<RectTransform>().anchoredPosition.x, 1);
        Assert.Equal(-300f, Find("UsePanel").GetComponent<RectTransform>().anchoredPosition.x, 1);
        Run("aim MoneyButton");
        Assert.True(Find("NamePanelB").GetComponent<RectTransform>().anchoredPosition.y > 10);
        Assert.False(outline.enabled);
        Run("key E down", "wait 0.1");
        Assert.Equal("Деньгодаватель", Text("NameText"));
        // E is released and pressed again on the desk, so the fill starts over; 0.25 s into the
        // new hold it must be between 0.3 and 0.7.
        Run("aim PcDesk", "key E up", "wait 0.1", "key E down", "wait 0.25");
        Assert.InRange(GameHost.Find<Image>("Fill").fillAmount, 0.3f, 0.7f);
        // Releasing E empties the fill at once, with no wait.
        Run("key E up");
        Assert.Equal(0f, GameHost.Find<Image>("Fill").fillAmount);
    }

    [Fact]
    public void Money_TheTestButtonAddsAndTheViewersFollow()
    {
        new Play();
        Use("MoneyButton", 0.1f);
        Use("MoneyButton", 0.1f);
        Run("wait 0.5");
        // Two presses of 2 each give 4.
        Assert.Equal(4f, Balance);
        Assert.Equal("4.00", Text("MoneyText"));
        Assert.Equal(0f, Find("MoneyPanel").GetComponent<RectTransform>().anchoredPosition.y, 2);
    }

    [Fact]
    public void Store_SellsAnItemIntoTheCoefficientsAndRerollsForMoney()
    {
        new Play();
        for (var i = 0; i < 3; i++)
        {
            Use("MoneyButton", 0.1f);
        }

        // A 0.5 s hold buys nothing, as the balance stays 6; the 1.2 s hold below buys, taking it
        // from 6 to 4.
        Use("StoreSlot0", 0.5f);
        Assert.Equal(6f, Balance);
        Use("StoreSlot0", 1.2f);
        Run("wait 0.5");
        Assert.Equal(4f, Balance);
        Assert.Equal("1.5", Text("Coef_Old"));
        Assert.Equal("1.5", Text("TypeCoef_Old"));
        Assert.Equal("1", Text("TypeCoef_Brainrot"));
        Assert.Equal("1.00", Text("Stat_PurchasedCount"));
        // The reroll costs 1 (4 to 3), and the store price shown afterwards is 2.00 instead of
        // 1.00.
        Run("button RerollButton", "wait 0.5");
        Assert.Equal(3f, Balance);
        Assert.Equal("2.00", Text("StorePrice"));
    }

    [Fact]
    public void Round_PlacesRotatedMemesRefusesATakenCellAndHandsTheTemplate()
    {
        var play = new Play(9);
        // Using the desk for 0.7 s shows the Esc hint; Escape leaves it, after which aiming at the
        // money button names that button again.
        Use("PcDesk", 0.7f);
        Assert.True(Find("EscHint").gameObject.activeSelf);
        Run("key Escape down", "key Escape up", "aim MoneyButton", "wait 0.1");
        Assert.False(Find("EscHint").gameObject.activeSelf);
        Assert.Equal("Деньгодаватель", Text("NameText"));
        Use("PcDesk", 0.7f);
        Click("StartButton");
        Run("wait 0.5");
        Click("SelectorMedium");
        // An empty slot held while the template arrives takes no hold.
        Run("aim MemeSlot0", "lmb down", "wait 0.5", "aim Cell_1_1", "wait 2.5", "lmb up");
        Assert.DoesNotContain("[sound] lid_open", play.Printed);
        Assert.Equal(new[] { "2x2", "3x3", "4x3" }, GameHost.Find<TMPro.TMP_Text>().Where(t => t.name == "Size").Select(t => t.text));
        var post = Resolve<PostSystem>();
        // Dropping the meme outside the grid, on the money button, closes the lid, and slot 0
        // still holds the meme for the next drag.
        Drag("MemeSlot0", "MoneyButton");
        Assert.Contains("[sound] lid_close", play.Printed);
        // The two E presses during the drag turn the meme, which then fills Memes[0,0] and
        // Memes[1,0], as asserted below.
        Drag("MemeSlot0", "Cell_1_0", "E", "E");
        // Cell_0_0 is already taken, so the preview shows the Failure material, and releasing
        // leaves Skibidi in slot 1.
        Run("aim MemeSlot1", "lmb down", "aim Cell_0_0", "wait 0.2");
        Assert.Contains(GameHost.Find<MeshRenderer>(), piece => piece.material.name == "Failure");
        Run("lmb up", "wait 1");
        Drag("MemeSlot2", "Cell_2_0");
        // Slot 2 is empty once its meme is placed, so hovering it hides the info panel, while slot
        // 1 still shows its meme.
        Run("aim MemeSlot2", "wait 0.3");
        Assert.False(Find("MemeInfoPanel").gameObject.activeSelf);
        Run("aim MemeSlot1", "wait 0.3");
        Assert.Equal("Skibidi", Text("InfoName"));
        Assert.DoesNotContain(play.Printed, line => line.StartsWith("[exception]"));
        Assert.Equal("Van", post.Memes[0, 0].MemeName);
        Assert.Equal("Van", post.Memes[1, 0].MemeName);
        Assert.Equal("Trollface", post.Memes[2, 0].MemeName);
        Assert.Equal("Skibidi", post.GetMemeToSlot(1).MemeName);
        Assert.Equal("8p", Text("CostText"));
        Click("StartButton");
        Run("wait 0.1");
        Assert.Equal("1.5X", Text("CoefText"));
        // After 4 s the handed template's cost is 12, the 8p cost times the 1.5X coefficient shown
        // above.
        Run("wait 4");
        var hand = Resolve<PlayerHand>();
        Assert.Equal(12f, hand.HandedItem.GetComponent<TemplateResultCost>().Cost);
        Assert.Equal("12p", Text("Points"));
    }

    [Fact]
    public void Patterns_AreHighlightedAndCountedIntoTheMultiplier()
    {
        new Play();
        StartRound("SelectorSmall");
        Assert.Equal(2f, Balance);
        // Memes on Cell_0_0 and Cell_1_1 are expected to give a 2X multiplier, with Cell_1_1
        // playing its effect and Cell_1_0 not.
        Drag("MemeSlot0", "Cell_0_0");
        Drag("MemeSlot2", "Cell_1_1");
        Click("StartButton");
        Run("wait 0.1");
        Assert.Equal("2X", Text("CoefText"));
        Assert.True(GameHost.Find<VisualEffect>("Cell_1_1").Playing);
        Assert.False(GameHost.Find<VisualEffect>("Cell_1_0").Playing);
        Run("wait 4");
        // The handed cost of 8 is the value after the 2X multiplier counted above.
        Assert.Equal(8f, Resolve<PlayerHand>().HandedItem.GetComponent<TemplateResultCost>().Cost);
    }

    [Fact]
    public void Quota_ShortPaymentCostsAnAttemptAMetOnePaysAndTheDeletorDiscards()
    {
        var play = new Play();
        StartRound("SelectorMedium");
        Drag("MemeSlot0", "Cell_1_1");
        Count();
        // This first payment, 6, is short of the quota of 10, so it goes into the quota bank and
        // the first attempt marker turns transparent.
        Use("QuotaPayer", 0.7f);
        Run("wait 0.5");
        Assert.Equal("6.00", Text("QuotaBankText"));
        Assert.Equal(0f, GameHost.Find<Image>("Attempt0").color.a);
        Assert.Contains("Dealer: picks the template up", play.Printed);
        Assert.True(Find("ManualIndicator").gameObject.activeSelf);
        // While the manual indicator is shown the player cannot walk: z stays at 0 after 0.3 s of
        // W.
        Run("key W down", "wait 0.3", "key W up");
        Assert.Equal(0f, Find("Player").position.z, 2);
        // Two ContinueButton presses close the monologue window and give the view back to the
        // player camera.
        Run("wait 0.5", "button ContinueButton", "wait 1.5", "button ContinueButton", "wait 0.5");
        Assert.False(Find("MonologueWindow").gameObject.activeSelf);
        Assert.True(GameHost.Find<CinemachineCamera>("PlayerVCam").enabled);
        StartRound("SelectorMedium");
        Drag("MemeSlot0", "Cell_0_0");
        Drag("MemeSlot1", "Cell_1_0");
        // This payment meets the quota on top of the 6 banked: stage 1 begins, the quota shows
        // 30.00, the attempt marker returns and the balance becomes 16.
        Count();
        Use("QuotaPayer", 0.7f);
        Run("wait 1");
        Assert.Equal("30.00", Text("QuotaText"));
        Assert.Equal(1f, GameHost.Find<Image>("Attempt0").color.a);
        Assert.Equal(1, Resolve<QuotaManager>().QuotaStages.Value);
        Assert.Equal(16f, Balance);
        StartRound("SelectorMedium");
        Drag("MemeSlot0", "Cell_1_1");
        Count();
        // A 0.1 s use of the deletor takes the held template, leaving the hand empty and playing
        // the shred sound.
        Use("TemplateDeletor", 0.1f);
        Assert.False(Resolve<PlayerHand>().IsHasItem);
        Assert.Contains("[sound] shred", play.Printed);
    }

    [Fact]
    public void Statistics_CountMoneyReceivedAndSpent()
    {
        new Play();
        Use("MoneyButton", 0.1f);
        Run("button RerollButton", "wait 0.1");
        // The money button's 2 counts as received and the reroll's 1 as spent; with no scores yet
        // the total shows as ----.
        Assert.Equal("2.00", Text("Stat_TotalMoneyReceived"));
        Assert.Equal("1.00", Text("Stat_TotalMoneySpended"));
        Assert.Equal("----", Text("Stat_TotalScores"));
    }

    [Fact]
    public void Monologues_TypeLetterByLetterWithBlipsAndClose()
    {
        var play = new Play(toGame: false);
        // 0.9 s after Play the first monologue is still being typed.
        Run("wait 3", "button Play", "wait 0.9");
        var typed = Text("MonologueText");
        // xUnit's StartsWith takes the prefix first, so this checks that the typed text is a
        // prefix of the full 30-character line; the length range below shows typing has not
        // finished.
        Assert.StartsWith(typed, "Добро пожаловать на мемопочту.");
        Assert.InRange(typed.Length, 1, 29);
        Run("wait 5");
        Assert.False(Find("MonologueWindow").gameObject.activeSelf);
        var variations = ScriptableObject.CreateInstance<MonologueVariations>();
        var monologue = ScriptableObject.CreateInstance<Monologue>().Set("Author", "Кот").Set("Phrases", new System.Collections.Generic.List<string> { "Мяу" });
        // One blip clip and a three-letter phrase: the test expects exactly three meow sounds, one
        // per typed letter.
        monologue.BlipsPool.Add(Build.Clip("meow"));
        variations.Monologues.Add(monologue);
        Resolve<MonologuesSystem>().AddMonologue(variations);
        Run("wait 0.2");
        Assert.Equal("Мяу", Text("MonologueText"));
        Assert.Equal(3, play.Printed.Count(line => line == "[sound] meow"));
    }

    [Fact]
    public void ScenePieces_AnimateSoundAndReport()
    {
        var play = new Play();
        var fan = Find("Fan").localEulerAngles.y;
        Run("button RerollButton", "wait 0.5");
        Assert.Contains("[sound] click", play.Printed);
        // The fan keeps turning, so its y angle must differ after 0.5 s.
        Assert.NotEqual(fan, Find("Fan").localEulerAngles.y, 0);
        GameHost.Find<Animator>("Dealer").SetTrigger("PickItem");
        Run("wait 0.1");
        Assert.Contains("Dealer: picks the template up", play.Printed);
        Run("wait 0.6");
        Assert.Contains("Dealer: puts it away", play.Printed);
        // A 0.3 s wiggle moves the camera off zero while it runs and must leave it exactly at zero
        // by 0.4 s.
        GameHost.Find<CamWiggler>("CamWiggler").Wiggle(0.3f);
        Run("wait 0.1");
        Assert.NotEqual(Vector3.zero, Find("MainCamera").localPosition);
        Run("wait 0.3");
        Assert.Equal(Vector3.zero, Find("MainCamera").localPosition);
    }
}
