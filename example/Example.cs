// The start: the engine's part for the game's scripts and no more. It builds the Login, Lobby and
// Machine scenes (blank placeholder art named after what it stands for), loads Login, runs the frames
// on the simulated clock and hands the player's commands, one a line on standard input, to the scripts.
// After each command it prints what changed on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each scene builder clears and refills commands while Engine.Run loads the level, so a new
/// screen's commands exist only after Command has let frames run.
/// </summary>
public class Example
{
    /// <summary>
    /// Keyed by a line's first word; the handler gets the rest of the line, or "" when there is
    /// none.
    /// </summary>
    readonly Dictionary<string, Action<string>> commands = new Dictionary<string, Action<string>>();
    /// <summary>
    /// The Machine screen's cells as wheels[reel][row]; Login and Lobby set it to null so Reels
    /// prints nothing there.
    /// </summary>
    GameObject[][] wheels;
    GameObject spinButton;

    public static void Main(string[] args)
    {
        // The optional first argument seeds UnityEngine.Random, so the same seed and the same
        // input replay the same spins; without it the tick count is the seed.
        var example = new Example(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
        for (string line; (line = Console.ReadLine()) != null;)
            example.Command(line);
    }

    public Example(int seed)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        Engine.Level("Login", Login);
        Engine.Level("Lobby", Lobby);
        Engine.Level("Machine", Machine);
        // LoadLevel only marks Login; the five 0.02 s frames of "wait 0.1" build it and run its
        // Awake and Start, and its commands are printed because the level changed from none.
        Application.LoadLevel("Login");
        Command("wait 0.1");
    }

    public void Command(string line)
    {
        Console.WriteLine("> " + line);
        // Splits at the first space only, so "search Ann Lee" passes "Ann Lee" whole; a blank line
        // yields an empty first word, which is reported as not a command.
        string[] words = line.Trim().Split(' ', 2);
        string level = Application.loadedLevelName, reels = Reels();
        Dictionary<GameObject, string> before = Screen();
        // Seconds are rounded to 0.02 s frames: "wait 2" runs 100 of them.
        if (words[0] == "wait")
            Engine.Run(float.Parse(words[1]));
        else if (commands.TryGetValue(words[0], out Action<string> command))
        {
            // The 0.1 s after a handler lets a level load, new scripts' Awake and Start, and
            // Invoke calls due that soon happen before the comparison; slower effects, such as
            // reels that stop up to about two seconds later, show only after a wait.
            command(words.Length > 1 ? words[1] : "");
            Engine.Run(0.1f);
        }
        else
            Console.WriteLine("not a command here: " + words[0]);
        if (level != Application.loadedLevelName)
            Console.WriteLine(Application.loadedLevelName + " screen; commands: " + string.Join(", ", commands.Keys) + ", wait");
        Dictionary<GameObject, string> after = Screen();
        foreach (var p in after)
        {
            // known is false for objects made during the command, such as copies of a prefab; old
            // is null both for those and for objects that were hidden.
            bool known = before.TryGetValue(p.Key, out string old);
            // Shown or hidden with its parent: the parent's line says it.
            bool own = p.Key.transform.parent == null || (p.Value == null ? after : before).GetValueOrDefault(p.Key.transform.parent.gameObject) != null;
            // A shown object going hidden prints only if its parent is still shown; one appearing
            // prints when it has content, or " shown" when it has none but existed and its parent
            // was shown. Children that vanish with their parent, and empty children that appear
            // with it, are not listed.
            if (p.Value == null && old != null && own)
                Console.WriteLine("  " + PathOf(p.Key) + " hidden");
            else if (p.Value != null && old == null && (p.Value != "" || known && own))
                Console.WriteLine("  " + PathOf(p.Key) + (p.Value == "" ? " shown" : ": " + p.Value));
            else if (p.Value != null && old != null && p.Value != old)
                Console.WriteLine("  " + PathOf(p.Key) + ": " + p.Value);
        }
        // Compared with the value taken before this command, so a result already printed is not
        // printed again while the reels stay still.
        if (Reels() != reels && Reels() != "")
            Console.WriteLine("  reels:" + Reels());
    }

    // What each object shows: null while hidden.
    static Dictionary<GameObject, string> Screen() =>
        Engine.Objects.Where(g => g.tag != "Item").ToDictionary(g => g, g => g.activeInHierarchy ? Show(g) : null);

    /// <summary>
    /// For example, a disabled button whose Image has the sprite "spin" at y 0.3 gives "[spin]
    /// button, disabled raised 0.30"; an object with none of these parts gives "", which Command
    /// treats as shown without content, while any Text, even an empty one, gives quotes.
    /// </summary>
    static string Show(GameObject g)
    {
        var parts = new List<string>();
        if (g.GetComponent<Text>() is Text t)
            parts.Add("\"" + t.text.Replace("\n", " ") + "\"");
        if ((g.GetComponent<Image>()?.sprite ?? g.GetComponent<SpriteRenderer>()?.sprite) is Sprite s)
            parts.Add("[" + s.name + "]");
        if (g.GetComponent<Toggle>() is Toggle toggle)
            parts.Add(toggle.isOn ? "ticked" : "unticked");
        if (g.GetComponent<Button>() is Button b)
            parts.Add(b.interactable ? "button" : "button, disabled");
        if (g.GetComponent<Button>() != null && g.transform.localPosition.y != 0)
            parts.Add("raised " + g.transform.localPosition.y.ToString("0.00"));
        return string.Join(" ", parts);
    }

    static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

    // The reels once they stand still, a row a line.
    string Reels()
    {
        // Empty off the Machine screen, while Spin is not interactable, and while any cell still
        // has no sprite.
        if (wheels == null || !spinButton.GetComponent<Button>().interactable || wheels.Any(w => w.Any(c => c.GetComponent<Image>().sprite == null)))
            return "";
        // Row 0, each reel's Cell1, prints first; each line lists the five reels' sprite names
        // from left to right, e.g. "Cherry Wild Bell Seven Lemon".
        return string.Concat(Enumerable.Range(0, 3).Select(row => "\n    " + string.Join(" ", wheels.Select(w => w[row].GetComponent<Image>().sprite.name))));
    }

    /// <summary>
    /// The constructor adds the object to the scene; a root object is destroyed at the next level
    /// load unless DontDestroyOnLoad kept it.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, string tag = "Untagged", bool active = true)
    {
        var g = new GameObject(name) { tag = tag, activeSelf = active };
        g.transform.SetParent(parent?.transform);
        return g;
    }

    static GameObject Label(string name, GameObject parent, string tag = "Untagged")
    {
        GameObject g = Obj(name, parent, tag);
        g.AddComponent<Text>();
        return g;
    }

    static GameObject Picture(string name, GameObject parent, string tag = "Untagged", bool active = true)
    {
        GameObject g = Obj(name, parent, tag, active);
        g.AddComponent<Image>();
        return g;
    }

    static GameObject ButtonObj(string name, GameObject parent)
    {
        GameObject g = Picture(name, parent);
        g.AddComponent<Button>();
        return g;
    }

    static void Music(GameObject parent)
    {
        GameObject g = Obj("Music", parent, "MusicManager");
        g.AddComponent<AudioSource>();
        MusicManager music = g.AddComponent<MusicManager>();
        music.spin = new AudioClip { name = "spin" };
        music.money = new AudioClip { name = "coins" };
    }

    void On(string command, GameObject button, Action action)
    {
        commands[command] = _ => Click(button, action);
    }

    static void Click(GameObject button, Action action)
    {
        // An object with no Button counts as clickable while shown, since a null interactable is
        // not false; the "search" command relies on this.
        if (button.activeInHierarchy && button.GetComponent<Button>()?.interactable != false)
            action();
        else
            Console.WriteLine(button.name + " can't be clicked now");
    }

    // The shown row whose Name text is name.
    static void Row<T>(string name, Action<T> action) where T : Component
    {
        // Only shown objects with a direct child named "Name" count, so prefabs, hidden panels and
        // rows without a T, such as the Winner row in a Gift look-up, never match; when two rows
        // show the same name the first in scene order wins.
        T row = Engine.Objects.Where(g => g.activeInHierarchy && g.transform.FindChild("Name")?.GetComponent<Text>()?.text == name)
            .Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        if (row == null)
            Console.WriteLine("no row shows " + name);
        else
            action(row);
    }

    void Login()
    {
        commands.Clear();
        wheels = null;
        GameObject screen = Obj("Login", null);
        FacebookInit init = screen.AddComponent<FacebookInit>();
        // Prefab takes the offline manager out of the scene before its Awake can run; only a copy
        // made by Instantiate awakes, and that copy's Awake destroys the other "GSM" objects and
        // loads the Lobby.
        init.OfflineGSM = Obj("OfflineGSM", null, "GSM");
        init.OfflineGSM.AddComponent<GameStateManager>().online = false;
        Engine.Prefab(init.OfflineGSM);
        Obj("GSM", null, "GSM").AddComponent<GameStateManager>();
        On("login", ButtonObj("Login", screen), init.LoginToFacebook);
        On("offline", ButtonObj("PlayOffline", screen), init.StartLocalGame);
    }

    static GameObject Player(string name, GameObject parent)
    {
        GameObject row = Obj(name, parent);
        Label("Name", row);
        Label("Score", row);
        Label("ID", row);
        Picture("picture", row);
        return row;
    }

    void Lobby()
    {
        commands.Clear();
        wheels = null;
        GameObject screen = Obj("Lobby", null);
        Label("Balance", screen, "BalanceText");
        Label("PlayerName", screen, "PlayerName");
        Picture("ProfilePicture", screen, "ProfilePicture");
        Music(screen);
        GameObject board = Obj("LeaderBoard", screen);
        // A template: it has no parent and Engine.Prefab removes it from the scene, so it never
        // shows; copies get their own GiftButton and ID because Instantiate points a copy's Gift
        // fields into the copy.
        GameObject friend = Player("friend", null);
        Gift gift = friend.AddComponent<Gift>();
        gift.BUTTON = ButtonObj("GiftButton", friend);
        gift.id = friend.transform.FindChild("ID").gameObject;
        gift.btn_text = Label("Text", gift.BUTTON);
        gift.btn_text.GetComponent<Text>().text = "Send gift";
        Engine.Prefab(friend);
        GameObject share = ButtonObj("Share", screen), invite = ButtonObj("Invite", screen);
        Feed feed = share.AddComponent<Feed>();
        GameObject panel = FriendsPanel("InvitePanel", screen, m => m.SendInvitations());
        FacebookManager manager = screen.AddComponent<FacebookManager>();
        manager.winner = Player("Winner", board);
        manager.friend = friend;
        manager.more = ButtonObj("More", screen);
        manager.leaderBoard = board;
        manager.OnlineOnly = new[] { board, share, invite, manager.more };
        manager.OflineOnly = new[] { Label("OfflineMode", screen) };
        manager.OflineOnly[0].GetComponent<Text>().text = "Offline";
        manager.OflineOnly[0].SetActive(false);
        On("machine", ButtonObj("Machine", screen), () => Application.LoadLevel("Machine"));
        On("share", share, feed.Share);
        // Shows the panel first, since its tick, search, selectall and send commands go through
        // Click and Row, which need their objects shown.
        On("invite", invite, () => { panel.SetActive(true); panel.GetComponent<iFriendManager>().init("1"); });
        // For example "gift Ann": the matched row's own GiftButton must be shown and interactable,
        // or Click refuses.
        commands["gift"] = name => Row<Gift>(name, g => Click(g.BUTTON, g.SendGift));
        commands["hover"] = name => Row<Gift>(name, g => g.gameObject.SendMessage("OnMouseEnter"));
        commands["leave"] = name => Row<Gift>(name, g => g.gameObject.SendMessage("OnMouseExit"));
    }

    GameObject FriendsPanel(string name, GameObject parent, Action<iFriendManager> send)
    {
        // Starts hidden, so its commands fail until something shows it; the Lobby's invite panel
        // and the Machine's request panel share this builder and differ only in send.
        GameObject panel = Obj(name, parent, active: false);
        iFriendManager manager = panel.AddComponent<iFriendManager>();
        manager.holder = panel;
        manager.button = ButtonObj("Send", panel);
        manager.button.GetComponent<Button>().interactable = false;
        GameObject search = Label("SearchText", panel), all = ButtonObj("SelectAll", panel);
        manager.parent = Obj("List", panel);
        manager.parent.AddComponent<iSearch>().s = search;
        manager.prefab = Obj("row", null);
        Picture("Image", manager.prefab);
        Label("Name", manager.prefab);
        Obj("Toggle", manager.prefab, "iToggle").AddComponent<Toggle>();
        manager.prefab.AddComponent<iFriend>();
        Engine.Prefab(manager.prefab);
        // The Toggle setter fires onValueChanged only on a change, so ticking a row that is
        // already ticked adds nothing a second time.
        commands["tick"] = n => Row<iFriend>(n, f => f.GetComponentInChildren<Toggle>().isOn = true);
        commands["untick"] = n => Row<iFriend>(n, f => f.GetComponentInChildren<Toggle>().isOn = false);
        On("selectall", all, manager.selectAll);
        // The label has no Button, so being shown is all Click needs; the text is written into it
        // before Search is called.
        commands["search"] = text => Click(search, () => { search.GetComponent<Text>().text = text; manager.parent.GetComponent<iSearch>().Search(); });
        On("send", manager.button, () => send(manager));
        return panel;
    }

    void Machine()
    {
        commands.Clear();
        // "GameManager" is the tag Item looks up to reach GameOperations.
        GameObject screen = Obj("Machine", null, "GameManager");
        // "MachineManager" is Item's look-up tag; MachineInfo's Awake reads the "GSM" object, so
        // the manager kept from Login must still exist.
        MachineInfo info = Obj("MachineInfo", screen, "MachineManager").AddComponent<MachineInfo>();
        // Each public Sprite field gets a blank sprite named after the field, e.g. info.Wild is
        // named "Wild", which is what Reels prints for a wild cell.
        foreach (FieldInfo f in typeof(MachineInfo).GetFields().Where(f => f.FieldType == typeof(Sprite)))
            f.SetValue(info, new Sprite { name = f.Name });
        // Kept in ItemTypes order, so ItemSprites[r] is named ItemTypes[r], e.g. index 0 is
        // "Cherry", as Item.step assumes.
        info.ItemSprites = info.ItemTypes.Select(t => new Sprite { name = t }).ToArray();
        info.MainFont = new Font("MainFont");
        info.colors = new[] { new Color(1, 1, 1), new Color(1, 1, 0), new Color(1, 0.5f, 0), new Color(0, 1, 0), new Color(0, 1, 1) };
        GameOperations go = screen.AddComponent<GameOperations>();
        go.background = Obj("Background", screen);
        go.background.AddComponent<SpriteRenderer>();
        go.lobby = ButtonObj("Lobby", screen);
        go.paytable = ButtonObj("Paytable", screen);
        go.lines = Label("Lines", screen);
        go.bet = Label("Bet", screen);
        go.totalBet = Label("TotalBet", screen);
        go.win = Label("Win", screen);
        go.balanceText = Label("Balance", screen, "BalanceText");
        go.spinButton = spinButton = ButtonObj("Spin", screen);
        go.Texts = new[] { go.lines, go.bet, go.totalBet, go.win, go.balanceText };
        go.arrows = new[] { "LinesUp", "LinesDown", "BetUp", "BetDown" }.Select(n => ButtonObj(n, screen)).ToArray();
        foreach (GameObject a in go.arrows)
        {
            Arrow arrow = a.AddComponent<Arrow>();
            arrow.target = a.name.StartsWith("Lines") ? go.lines : go.bet;
            arrow.totalBet = go.totalBet;
        }
        // Every cell is tagged "Item", so Screen leaves them out and Item's count of shown "Item"
        // objects is 15, the number of cells that must stop before scoring.
        wheels = Enumerable.Range(1, 5).Select(r => Obj("Reel" + r, screen)).Select(reel => Enumerable.Range(1, 3).Select(c =>
        {
            GameObject cell = Picture("Cell" + c, reel, "Item");
            cell.AddComponent<Item>();
            return cell;
        }).ToArray()).ToArray();
        (go.Wheel1, go.Wheel2, go.Wheel3, go.Wheel4, go.Wheel5) = (wheels[0], wheels[1], wheels[2], wheels[3], wheels[4]);
        go.PaylineGraphics = Enumerable.Range(1, 20).Select(i => Picture("Payline" + i, screen, active: false)).ToArray();
        go.kind4 = Picture("Kind4", screen);
        go.kind5 = Picture("Kind5", screen);
        go.mega = Picture("Mega", screen);
        go.particle = Obj("Particles", screen);
        go.particle.AddComponent<ParticleSystem>();
        go.pt = Obj("PaytablePanel", screen);
        go.ItemTypeNames = info.ItemTypes.Select((t, i) => Label("Name" + (i + 1), go.pt)).ToArray();
        go.ItemTypeIcons = info.ItemTypes.Select((t, i) => Picture("Icon" + (i + 1), go.pt)).ToArray();
        go.wild = Picture("Wild", go.pt);
        go.bonus = Picture("Bonus", go.pt);
        go.fbAd = ButtonObj("AskFriends", screen);
        go.Ad = ButtonObj("WatchAd", screen);
        // Video sits in the hidden AdPanel, so "video" is refused until the panel shows.
        go.ShowAd = Obj("AdPanel", screen, active: false);
        Feed ad = go.ShowAd.AddComponent<Feed>();
        GameObject video = ButtonObj("Video", go.ShowAd);
        go.riskgame = Obj("RiskGame", screen, active: false);
        RiskGame risk = go.riskgame.AddComponent<RiskGame>();
        risk.amount = Label("Amount", go.riskgame);
        risk.chance = Label("Chance", go.riskgame);
        risk.score = go.balanceText;
        risk.take = ButtonObj("Take", go.riskgame);
        risk.risk = ButtonObj("Risk", go.riskgame);
        GameObject close = ButtonObj("Close", go.riskgame);
        go.RequestManager = FriendsPanel("RequestPanel", screen, m => m.SendRequests());
        go.shareMegaWin = Obj("SharePanel", screen, active: false);
        Feed share = go.shareMegaWin.AddComponent<Feed>();
        share.parent = go.shareMegaWin;
        share.text = Label("ShareText", go.shareMegaWin);
        GameObject post = ButtonObj("Post", go.shareMegaWin);
        Music(screen);
        On("lines+", go.arrows[0], go.arrows[0].GetComponent<Arrow>().increaseLines);
        On("lines-", go.arrows[1], go.arrows[1].GetComponent<Arrow>().decreaseLines);
        On("bet+", go.arrows[2], go.arrows[2].GetComponent<Arrow>().increaseBet);
        On("bet-", go.arrows[3], go.arrows[3].GetComponent<Arrow>().decreaseBet);
        On("spin", go.spinButton, go.spin);
        On("paytable", go.paytable, () => go.pt.SetActive(true));
        On("lobby", go.lobby, () => Application.LoadLevel("Lobby"));
        On("take", risk.take, risk.Take);
        On("risk", risk.risk, risk.Risk);
        On("close", close, risk.close);
        // Writes the typed text into ShareText, then posts; refused while SharePanel is hidden.
        commands["post"] = text => Click(post, () => { share.text.GetComponent<Text>().text = text; share.Post(); });
        On("video", video, ad.ShowVideoAd);
    }
}
