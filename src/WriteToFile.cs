/*
 * Runs a day-by-day island survival loop: it keeps the player's stats on the shared noah
 * component, advances days on request, rolls random events, applies item effects and persists
 * everything. Start either loads a save or resets to a new game. Stats, log, skip counter and save
 * time go to PlayerPrefs, and active item names go to a JSON file under persistentDataPath.
 * PassADay spends one skip charge, moves the calendar, applies decay, fights and inspections, then
 * item effects, saves and checks for an ending. Skip charges come back at one per whole hour
 * between the last save and the next load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public class WriteToFile : MonoBehaviour
{

    /// <summary>
    /// Start loads the saved game only when the stored value is 1; MarkViewed writes that value to
    /// PlayerPrefs but does not change this field.
    /// </summary>
    public int isViewed = 0; // 0 = not viewed yet
    /// <summary>
    /// Set to now by SaveData and read back by GetData; RecoverSkipChance measures the elapsed time
    /// from it.
    /// </summary>
    DateTime dateTime; // the time that the game closed
    public GameObject backStory; // story intro
    /// <summary>
    /// Assigned in Start, so it refers to whichever instance started last.
    /// </summary>
    public static WriteToFile writeTF; // static datatype assigned to 'this'
    /// <summary>
    /// activeItems holds the items from allItems whose effects currently run each day;
    /// activeItemsName is rebuilt from it on every save and is what gets written to disk.
    /// </summary>
    public List<Items> activeItems;
    public List<Items> allItems;
    public List<string> activeItemsName;
    public GameObject endCover;
    /// <summary>
    /// Shown by PassADay instead of advancing when daySkipCounter has reached 0.
    /// </summary>
    public GameObject skipDayAd;

    public Noah noah;
    public EQBook eqBk;
    public StrengthBook strBk;
    public BibleBook bible;
    public Hammer hammer;
    public Photograph photograph;
    public Ibuprofen ibuprofen;
    public Rocks rocks;
    public Graver graver; // 墓志铭
    public Knife knife;
    public Mug mug; //水杯

    // UI Text
    public Text hpTxt;
    public Text moodTxt;
    public Text strengthTxt;
    public Text eqTxt;
    public Text progressTxt;
    public Text moneyTxt;
    public Text dayTxt;
    public Text weekTxt;
    public Text chanceTxt;
    public Text logTxt;

    /// <summary>
    /// Days PassADay may still advance; Restart sets it back to 10 and RecoverSkipChance adds to it
    /// with no upper limit.
    /// </summary>
    public int daySkipCounter = 10;

    /// <summary>
    /// On a first run there is no isViewed key, so the game is reset and saved at once, which also
    /// writes an empty active-item file.
    /// </summary>
    void Start()
    {
        writeTF = this; // allow other classes to access public methods in WriteToFile
        if (PlayerPrefs.HasKey("isViewed")){ // if player has played the game for at least once
            isViewed = PlayerPrefs.GetInt("isViewed");

            if (isViewed == 1){
                backStory.SetActive(false); // no more intro
                activeItems.Clear();
                activeItemsName.Clear();
                // allItems is filled here, so GetActiveItems below can match saved names against it.
                LoadAllItems(); // load all Items to Arraylist<Items>
                GetData(); // retrieve data from PlayerPref
                RecoverSkipChance(); // recover skip daychances
                CheckStatus(); // a game saved on the day it ended shows its end again
            }
        }
        else{ // if player plays for the first time, skip loading step
            LoadAllItems(); // so that Restart can confiscate every item
            Restart();
        }
    }

    void Update()
    {
        // Labels are refreshed every frame from noah, so code that changes stats does not need to
        // touch the UI.
        UpdateStatText();
    }

    /// <summary>
    /// Stats are reset, then FirstEntrance takes 50 hp, so a new game actually starts at 50 hp, not
    /// 100.
    /// </summary>
    public void Restart()
    {
        endCover.SetActive(false);
        noah.hp = 100; noah.mood = 80; noah.strength = 0; 
        noah.eq = 0; noah.progress = 0; noah.day = 0;
        noah.week = 0; noah.chance = 0; noah.money = 3000;
        daySkipCounter = 10;
        activeItemsName.Clear();
        
        foreach(Items item in allItems){
            // Each item is confiscated before the list is cleared, so items are switched off, not
            // just dropped from the list.
            item.Confiscate();
        }
        activeItems.Clear();

        Debug.Log("The game has been reset! Enjoy a brand new prison journey!");
        logTxt.text = "\n时间被扭转，你重又回到了故事的开始。这次，你能否救赎自己，逃离这座孤独之岛？";

        FirstEntrance();

        SaveData();
    }

    public void PassADay()
    {
        if (daySkipCounter > 0){
            daySkipCounter--;

            noah.day++; // pass one day
            
            //trim the log text
            if (logTxt.text.Length >= 255)
            {
                // Keeps the newest 255 characters and drops the oldest; the cut happens before
                // today's lines are added, so the saved log can be longer than 255.
                logTxt.text = logTxt.text.Substring(logTxt.text.Length - 255);
                Debug.Log("Removed oldest log to shorten it");
            }

            // Days run 1 to 7; on reaching 8, 8 % 7 gives 1 and the week advances, so day 0
            // appears only right after a reset.
            if (noah.day > 7) // passed one week
            {
                noah.day = noah.day % 7;
                noah.week++;
            }

            // A purchase chance is granted on day 1 of every week, including the first day after a
            // reset.
            if (noah.day == 1){
                noah.chance++;
            }

            if (noah.day == 7){
                noah.eq++;
                logTxt.text += "\n又一周过去，积少成多，我的临时庇护所防护程度增加了一点";
            }

            Debug.Log("Day " + noah.day + " of week " + noah.week);
            logTxt.text += "\n\n[上岛的第" + noah.week + "周零" + noah.day + "天]";


            noah.mood -= 2; // daily decay by 2

            Debug.Log("Natural daily decay, mood -2");
            logTxt.text += "\n无人荒岛上的孤独使人抑郁，每日心情值自然减少2点";
            
            // Checked after the decay, so mood 51 drops to 49 and gives no hp that day.
            if (noah.mood >= 50){
                noah.hp += 2; // good mood brings more hp
                Debug.Log("Good mood brings good health: since mood > 50, health + 2");
                logTxt.text += "\n好心情使人健康：由于心情值>50，生命值增加2点";
            }

            // The threshold shrinks with eq: at eq 0 it is 0.285, at eq 50 it is 0.1425, and at eq
            // 100 it is 0.
            if(UnityEngine.Random.Range(0.0f,1.0f) <= 0.285f*(1-noah.eq*0.01)){ // every player got it
                PrisonFight(); // prison fight
            }

            // A flat 20% chance, whatever the stats.
            if (UnityEngine.Random.Range(0.0f,1.0f) <= 0.2f){ // regardless of emotional intelligence
                RoomInspec(); // room inspection
            }

            // Runs after the random events, so an item confiscated in today's inspection has no
            // effect today.
            ItemEffects(); // update noah status - health, mood, emotional intelligence

            // Saved before CheckStatus, so ending text is not stored; Start calls CheckStatus
            // again after loading to add it back.
            SaveData();

            CheckStatus();
        }
        else{
            skipDayAd.SetActive(true);
        }
    }

    public void MarkViewed()
    {
        // mark that player has read the back story intro once
        PlayerPrefs.SetInt("isViewed", 1);
    }

    /// <summary>
    /// Each key here must match the one GetData reads.
    /// </summary>
    public void SaveData(){
        // save all my data 
        PlayerPrefs.SetInt("myHP", noah.hp);
        PlayerPrefs.SetInt("myMood", noah.mood);
        PlayerPrefs.SetInt("myStrength", noah.strength);
        PlayerPrefs.SetInt("myEQ", noah.eq);
        PlayerPrefs.SetInt("myProgress", noah.progress);
        PlayerPrefs.SetInt("theDay", noah.day);
        PlayerPrefs.SetInt("theWeek", noah.week);
        PlayerPrefs.SetInt("myChance", noah.chance);
        PlayerPrefs.SetInt("myMoney", noah.money);
        
        PlayerPrefs.SetString("statusLog", logTxt.text);

        PlayerPrefs.SetInt("skipChance", daySkipCounter);

        dateTime = DateTime.Now; // get current time while user exiting the game
        // The save time is stored in whole ticks, as a float would round it by minutes.
        // RecoverSkipChance compares against it after the next load.
        PlayerPrefs.SetString("saveTime", dateTime.Ticks.ToString());

        SaveActiveItems();
    }

    /// <summary>
    /// Rebuilds the name list from activeItems and overwrites the whole file on each save.
    /// </summary>
    public void SaveActiveItems() // save what items is activated
    {
        SceneData data = new SceneData();

        activeItemsName.Clear();
        foreach(Items item in activeItems){
            activeItemsName.Add(item.GetName());
        }
        data.actvItms = activeItemsName;

        // JsonUtility writes the public list field as an object such as {"actvItms":[...]}.
        File.WriteAllText(Application.persistentDataPath + "/activeItemsName.dat", JsonUtility.ToJson(data));
    }

    [System.Serializable]
    class SceneData
    {
        public List<string> actvItms;
    }

    /// <summary>
    /// Matches each saved name against allItems by GetName and activates every match, so allItems
    /// must be filled first; a missing or unreadable file leaves all items inactive.
    /// </summary>
    public void GetActiveItems()
    {
        if (File.Exists(Application.persistentDataPath + "/activeItemsName.dat"))
        {
            SceneData data;
            try {
                data = JsonUtility.FromJson<SceneData>(File.ReadAllText(Application.persistentDataPath + "/activeItemsName.dat"));
            }
            catch (ArgumentException) {
                data = null;
            }
            if (data == null || data.actvItms == null){
                return;
            }
            
            activeItemsName = data.actvItms;
            foreach(string activeItemName in activeItemsName){
                foreach(Items item in allItems){
                    if (item.GetName().Equals(activeItemName)){
                        activeItems.Add(item);
                        item.SetActive();
                    }
                }
            }
        }
    }

    /// <summary>
    /// A missing int key reads as 0 and a missing string as empty, so stats fall to 0 if prefs were
    /// cleared.
    /// </summary>
    public void GetData(){
        noah.hp = PlayerPrefs.GetInt("myHP");
        noah.mood = PlayerPrefs.GetInt("myMood");
        noah.strength = PlayerPrefs.GetInt("myStrength");
        noah.eq = PlayerPrefs.GetInt("myEQ");
        noah.progress = PlayerPrefs.GetInt("myProgress");
        noah.day = PlayerPrefs.GetInt("theDay");
        noah.week = PlayerPrefs.GetInt("theWeek");
        noah.chance = PlayerPrefs.GetInt("myChance");
        noah.money = PlayerPrefs.GetInt("myMoney");

        logTxt.text = PlayerPrefs.GetString("statusLog");
        
        daySkipCounter = PlayerPrefs.GetInt("skipChance");

        // a save from before saveTime holds only the float OLE Automation date
        dateTime = PlayerPrefs.HasKey("saveTime") ? new DateTime(long.Parse(PlayerPrefs.GetString("saveTime"))) : DateTime.FromOADate(PlayerPrefs.GetFloat("dateTime"));

        // Called last so that items load after the stats they may be about to change.
        GetActiveItems();
    }

    public void FirstEntrance()
    {
        noah.hp -= 50;
        Debug.Log("You have received a warm welcome from your fellow inmates.");
        logTxt.text += "\n刚到岛上的你身体虚弱，着了凉，生命值-50";
    }

    /// <summary>
    /// Strength at 100 or more blocks the fight; otherwise it scales damage down and grows a little
    /// from each fight.
    /// </summary>
    public void PrisonFight()
    {
        if (noah.strength >= 100) // strength full, protected you from harm 
        {
            Debug.Log("Others wanted to pick a fight but were scared away by your strength!");
            logTxt.text += "\n一群狼一样的生物接近了你的庇护所，但你的武力太强了，它们似乎被你的眼神吓到，选择退避三舍！";

            Debug.Log("Achievement: Kungfu King");
            logTxt.text += "\n达成成就：功夫之王";
        } 
        else // take damage with minus mood
        {
            // Base damage is 15 to 24 (the int Range excludes 10) times (1 - strength/100.0); for
            // example, roll 5 with strength 40 gives 20 × 0.6 = 12.
            int hpLoss = (int)((15 + UnityEngine.Random.Range(0,10))*(1-noah.strength/100.0));
            noah.hp -= hpLoss;
            // Mood loss is 1 to 19 and the skill gain below is 1 to 7, since the int Range
            // excludes its upper bound.
            int moodLoss = UnityEngine.Random.Range(1,20);
            noah.mood -= moodLoss;
            Debug.Log("A prison fight broke out! You lost " + hpLoss + " HP and your emotional wellbeing is reduced by " + moodLoss + "!");
            logTxt.text += "\n野兽来到了你的居所！你失去了" + hpLoss + "生命值，而侥幸逃生的你郁郁寡欢，心情减少了" + moodLoss + "点！";

            // strength gain by experiencing the fight
            int skillGain = UnityEngine.Random.Range(1,8);
            noah.strength += skillGain;
            logTxt.text += "不过一番搏斗下，你也学到了一些技巧，增加了" + skillGain + "武力值";
        }
    }

    /// <summary>
    /// Looks for the first active item tagged "prohibited" and picks the outcome by eq tier. The
    /// hammer is skipped while the bible is active, and the search goes on past it.
    /// </summary>
    public void RoomInspec() // routine inspection by the warden
    {
        bool found = false;
        string name = string.Empty;

        logTxt.text += "\n这些天连续下雨，今天，你发现你的有些东西开始发霉了！";
        
        foreach(Items item in activeItems){
            if (item.tag.Equals("prohibited")){ // check if player is hiding prohibited items
                
                // The hammer is recognised by name, not by reference.
                if (item.GetName().Equals(hammer.GetName()) && bible.isActive){ // unless hammer and bible active at same time
                    found = false;
                    logTxt.text += "\n好在圣经起了保护作用，夹在里面的榔头把手还很干燥！";
                    continue;
                }

                found = true;
                name = item.GetName();
                break; 
            }
        }

        if (found){
            Debug.Log("Found prohibited items!");
            logTxt.text += "\nOh no! 你所拥有的一些木制东西可是很容易受潮啊！";

            // At eq 100 or more nothing is lost. From 50 to 99 only a found hammer or knife is
            // removed. Below 50 the hammer is taken whatever item was found, and all progress is
            // lost.
            if (noah.eq >= 100) // high emotional quotient will make the warden spare noah
            {
                Debug.Log("Your charm overpowered the warden, and he decided to give you a free pass");
                logTxt.text += "谢天谢地你的庇护所修得很不错，起到了保护作用，你的工具和船的部件没有变形。";
                
                Debug.Log("Achievement: Boundless Charm");
                logTxt.text += "\n达成成就：安全庇护所";
            }
            else if (noah.eq >= 50)
            {
                if (name.Equals(hammer.GetName())){
                    hammer.Confiscate();
                    activeItems.Remove(hammer);
                }
                else if (name.Equals(knife.GetName())){
                    knife.Confiscate();
                    activeItems.Remove(knife);
                }
                Debug.Log("You convinced the warden that you meant no harm, but he still confiscated your item.");
                logTxt.text += "你前些天加固的庇护所起到了一点作用，船身部件没有受到太大影响，可是一些工具的木制把手断裂了。";

                Debug.Log("Achievement: Eloquent Orator");
                logTxt.text += "\n达成成就：还行的庇护所";
                
            }
            else
            {
                hammer.Confiscate();
                activeItems.Remove(hammer); // confiscate hammer, and hammer effects off
                noah.progress = 0; // all boat progresses lost
                Debug.Log("The warden find you suspicious and discovered your plot!");
                logTxt.text += "由于庇护所不够牢靠漏了雨，你发现之前辛辛苦苦收集的造船的材料，包括工具都霉烂变软无法使用，前功尽弃！";

                // Range(0,3) yields 0, 1 or 2, so values 0 and 1 give the 2-in-3 mood penalty.
                if (UnityEngine.Random.Range(0,3) < 2){ // 2 in 3
                    noah.mood -= 50;
                    Debug.Log("You were beaten as a punishment for your disobedience.");
                    logTxt.text += "\n逃生唯一的希望和自己多日的心血就这么毁于一旦，你备受打击大哭一场，心情值-50";
                }
                else{
                    Debug.Log("The warden happened to have mercy today.");
                    logTxt.text += "\n哎。事已至此，你决定吸取教训，努力振作起来。";
                }
            }
        }
        else{
            logTxt.text += "不过好在你及时发现并将它们晾干，没有大碍。"; // no danger
        }
    }

    /// <summary>
    /// Each active item applies its own daily Effect; the order follows activeItems.
    /// </summary>
    public void ItemEffects() // every day, any items on
    {
        foreach(Items item in activeItems){
            item.Effect();
        }
        Debug.Log("Checks for special effects of Items");
    }

    /// <summary>
    /// hp takes precedence over mood through the else-if, but the win check stands alone, so death
    /// and win text can both appear in one call. The end is shown only by endCover.
    /// </summary>
    public void CheckStatus() // gameOver or not
    {
        if(noah.hp <= 0)
        {
            Debug.Log("You died.");
            logTxt.text += "\n一个风雨交加的夜晚，你的生命之火悄然熄灭。如果能够重来就好了……";
            endCover.SetActive(true);
        }
        else if(noah.mood <= 0)
        {
            Debug.Log("You broke down mentally, and hanged yourself on a silent night.");
            logTxt.text += "\n你终于不堪忍受这样的孤独和担惊受怕，选择以死来获得解脱。要是时间能够重来，你是否会从一开始就更加关注自己的心理健康？";
            endCover.SetActive(true);
        }

        if(noah.progress >= 100) // wins the game
        {
            Debug.Log("You finally escaped from the prison and achieved redemption!");
            logTxt.text += "\n你的船完成了！！！在一个风和日丽的日子，你带着指南针和此前收集到的一些食物出海，在向东漂流十多个小时后看见了城市的灯火，不再孤独。";
            Debug.Log("You still have " + noah.money + " bucks left.");
            logTxt.text += "\n这花了你整整" + noah.week + "周零" + noah.day + "天。而此时你还剩下" + noah.money + "分理智。";
            Debug.Log("Achievement: Noah's Redemption");
            logTxt.text += "\n达成成就：小申的救赎";

            endCover.SetActive(true);
        }
    }

    /// <summary>
    /// Adds a chance without saving; the next SaveData stores it.
    /// </summary>
    public void AddChance() // add one chance for purchase
    {
        noah.chance++; // update variables
        Debug.Log("You have earned one extra chance of purchase!");
        Debug.Log("Current chance = " + noah.chance);
    }

    public void UpdateStatText()
    {
        hpTxt.text = noah.hp.ToString();
        moodTxt.text = noah.mood.ToString();
        strengthTxt.text = noah.strength.ToString();
        eqTxt.text = noah.eq.ToString();
        progressTxt.text = noah.progress.ToString();
        moneyTxt.text = noah.money.ToString();
        dayTxt.text = noah.day.ToString();
        weekTxt.text = noah.week.ToString();
        chanceTxt.text = noah.chance.ToString();
    }

    /// <summary>
    /// Only whole hours count: 2 h 59 min adds 2. Start calls this right after GetData. The next
    /// SaveData resets the save time, so leftover minutes are lost.
    /// </summary>
    public void RecoverSkipChance()
    {
        if(System.DateTime.Now.CompareTo(dateTime) > 0)
        {
            TimeSpan interval = System.DateTime.Now.Subtract(dateTime);
            daySkipCounter += (int)interval.TotalHours; // one hour one skip day
            Debug.Log("recovered");
        }
    }

    /// <summary>
    /// Draws the remaining skip count at a fixed screen position with immediate-mode GUI, which may
    /// run several times a frame.
    /// </summary>
    private void OnGUI()
    {
        GUI.contentColor = Color.black; // set color
        GUI.skin.label.fontSize = 12; // set font size
        GUI.Label(new Rect(350, 10, 100, 30), daySkipCounter.ToString());
    }

    // initialize all items into arraylist Items
    public void LoadAllItems()
    {
        allItems.Add(eqBk);
        allItems.Add(hammer);
        allItems.Add(strBk);
        allItems.Add(bible);
        allItems.Add(photograph);

        allItems.Add(ibuprofen);
        allItems.Add(rocks);
        allItems.Add(graver);
        allItems.Add(knife);
        allItems.Add(mug);
       
    }

    /// <summary>
    /// Spends one chance; hp is 0 to 14, mood 0 to hp−1 (0 when hp is 0), strength 0 to 7.
    /// </summary>
    public void Forest(){
        noah.chance--;
        int hp = UnityEngine.Random.Range(0, 15);
        int mood = UnityEngine.Random.Range(0, hp);
        int strength = UnityEngine.Random.Range(0, 8);

        logTxt.text += "\n小申选择前往森林探险。";
        // mood above 8 needs hp of at least 10, so a beast attack always happens on the same trip
        // as the hare; with the knife, damage 9 becomes 9/3 = 3.
        if (mood > 8){
            if (!knife.isActive){
                noah.hp -= mood;
                logTxt.text += "他遇到了野兽！生命-" + mood;
            }
            else{
                noah.hp -= mood/3;
                logTxt.text += "他遇到了野兽！不过因为有了刀，他只是受了轻伤。生命-" + mood/3;
            }
        }
        if (hp > 0 && hp < 10){
            noah.hp += hp;
            logTxt.text += "\n小申从森林里取得了一些果子。生命值+" + hp;
        }
        else if (hp >= 10) {
            noah.hp += hp;
            noah.mood += 10;
            logTxt.text += "\n小申抓住了一只野兔！回庇护所去可以煮了吃。生命值+" + hp + "，心情+10";
        }
        // 5 to 7 adds boat progress, 1 to 4 adds shelter eq, and 0 adds nothing.
        if (strength >= 5){
            noah.progress += strength;
            logTxt.text += "\n路上小申捡到了大枝杈，正好可以作为木筏的材料！造船进度+" + strength;
        }
        else if (strength > 0){
            noah.eq += strength;
            logTxt.text += "\n小申捡到了一些干燥的树枝木材，可以用来生火或者作火把。庇护所进度+" + strength;
        }
    }

    /// <summary>
    /// Spends one chance; a roll of 1 out of 1 to 100 (1%) finds the raft, otherwise mood loss is 0
    /// to 7 and hp loss 0 to 4.
    /// </summary>
    public void Cave(){
        noah.chance--;
        int result = UnityEngine.Random.Range(1, 101); // generate a random number from 1 to 100
        if (result <= 1){
            logTxt.text += "\n小申在洞穴的一个角落，竟然找到了一艘制作精良的木筏！这艘木筏可以带他离开这里，他拼死也要把这艘木筏带到洞穴外面！生命值-30，造船进度+100！";
            noah.hp -= 30;
            noah.progress += 100;
        }
        else{
            int hp = UnityEngine.Random.Range(0, 5);
            int mood = UnityEngine.Random.Range(0, 8);
            
            if (mood > 0){
                logTxt.text += "\n小申进入洞穴，黑暗中小申受到了奇怪生物的惊吓，心情-" + mood;
                noah.mood -= mood;
            }
            if (hp > 0){
                logTxt.text += "\n小申在洞穴里遭到了蝙蝠和蝎子的袭击，生命-" + hp;
                noah.hp -= hp;
            }
        }
    }

    /// <summary>
    /// Costs no chance; rolls of 99 or 100 (2%) spot a ship, and rate 60 to 99 (40%) of those give
    /// the rescue, 0.8% overall.
    /// </summary>
    public void Coast(){
        int result = UnityEngine.Random.Range(1, 101); // generate a random number from 1 to 100
        if (result >= 99){
            logTxt.text += "\n这天，小申和往常一样来到浅滩散步。他突然发现远处有个黑点！";
            int rate = UnityEngine.Random.Range(0, 100);
            if (rate >= 60){
                logTxt.text += "\n那黑点越来越大，原来是船！小申找来火把，成功引起了船上人的注意！(progress +100)";
                noah.progress += 100;
            }
            else {
                logTxt.text += "\n小申意识到了那好像是船。他努力蹦跳挥手，可是那艘船调转方向远去，逐渐缩小……\n好不容易看到的希望就这样错失了，小申痛哭一晚，心情-30。";
                noah.mood -= 30;
            }
        }
        else{
            logTxt.text += "\n小申来到沙滩上盯着远处的海洋出神，可那里什么也没有。";
        }
    }
}
