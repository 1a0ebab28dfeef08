/*
 * Runs a scrambled-word minigame. Start fills a table of ten puzzles, picks one at random and
 * shows its letters and three options in the text fields. While the base class lets updates
 * through, OnGameUpdate reads controller buttons to pick an option. It reports a win to
 * GameManager when the pick equals the stored answer and a loss otherwise, and it also reports a
 * loss once four seconds of unpaused time have passed.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// One puzzle: the shuffled letters, three displayed choices, and the answer. The answer is
/// compared by exact string equality with the chosen option, so it must match one option character
/// for character to be winnable.
/// </summary>
public struct Words
{
    //string des mots 
    public string disorganizedWord;
    public string optionA;
    public string optionB;
    public string optionC;
    public string answer;

    public Words(string dWord, string a, string b, string c, string in_answer)
    {
        this.disorganizedWord = dWord;
        this.optionA = a;
        this.optionB = b;
        this.optionC = c;
        this.answer = in_answer;
    }
}
public class Microgame_Words_MasterScript : MiniGameBehaviour
{
    /// <summary>
    /// Keys run from 1 to 10. Dictionary.Add throws on a duplicate key, so FillDictionnary may run
    /// only once per instance.
    /// </summary>
    Dictionary<int, Words> indexWords = new Dictionary<int, Words>();

    [SerializeField] public TextMeshProUGUI wordDisorganied;
    [SerializeField] public TextMeshProUGUI optionA;
    [SerializeField] public TextMeshProUGUI optionB;
    [SerializeField] public TextMeshProUGUI optionC;

    int randomWord;
    public string choosenWord;

    //timer
    float timer = 0;

    private void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        FillDictionnary();

        wordDisorganied = wordDisorganied.GetComponent<TextMeshProUGUI>();

        // randomWord is set inside FillDictionnary, so that call has to come before these lookups.
        wordDisorganied.text = indexWords[randomWord].disorganizedWord;
        optionA.text = indexWords[randomWord].optionA;
        optionB.text = indexWords[randomWord].optionB;
        optionC.text = indexWords[randomWord].optionC;
    }

    public override void OnGameUpdate()
    {

        CheckCorrect(); //check si la reponse est la bonne

        timer += Time.deltaTime;
        // The timer grows only when OnGameUpdate runs, which the base class skips while the game
        // or the minigame is paused.
        if (timer >= 4) // 4 secondes pour répondre
        {
            LoseGame();
            Debug.Log("timer lost");
        }
    }

    void FillDictionnary()
    {
        // The integer overload of Random.Range excludes its maximum, so this yields 1 to 10,
        // matching the dictionary keys.
        randomWord = Random.Range(1, 11);

        Words word1 = new Words("hthorugh", "throughout", "thorough", "altough", "thorough");
        Words word2 = new Words("ogtherte", "heather", "together", "feather", "together");
        Words word3 = new Words("aerogn", "orange", "garen", "aragon", "orange");
        Words word4 = new Words("isbtuiuc", "circuit", "biscuit", "hibiscus", "biscuit");
        Words word5 = new Words("osuileidc", "delicious", "obelisk", "disinfections", "delicious");

        Words word6 = new Words("yeokrbda", "birthday", "bayblade", "keyboard", "keyboard");
        Words word7 = new Words("loneahwel", "warmhole", "halloween", "howlying", "halloween");
        Words word8 = new Words("ghnltyik", "gityhanki", "lighting", "knightly", "knightly");
        Words word9 = new Words("sworgoldn", "longsword", "snowboard", "goldens", "longsword");
        Words word10 = new Words("gobnlwi", "bunglow", "goblins", "bowling", "bowling");


        indexWords.Add(1, word1);
        indexWords.Add(2, word2);
        indexWords.Add(3, word3);
        indexWords.Add(4, word4);
        indexWords.Add(5, word5);
        indexWords.Add(6, word6);
        indexWords.Add(7, word7);
        indexWords.Add(8, word8);
        indexWords.Add(9, word9);
        indexWords.Add(10, word10);
    }

    void CheckCorrect()
    {
        // Each button maps to a fixed option. If several are pressed in the same frame, the later
        // check overwrites the earlier pick.
        if (Input.GetKeyDown(KeyCode.JoystickButton0))
        {
            choosenWord = indexWords[randomWord].optionA;
        }
        if (Input.GetKeyDown(KeyCode.Joystick1Button1))
        {
            choosenWord = indexWords[randomWord].optionB;
        }
        if (Input.GetKeyDown(KeyCode.Joystick1Button2))
        {
            choosenWord = indexWords[randomWord].optionC;
        }

        // Any value other than the empty string is judged at once: a match with the answer wins
        // and anything else loses.
        if (choosenWord != "")
        {
            if (indexWords[randomWord].answer == choosenWord)
            {
                WinGame();
            }
            else
            {
                LoseGame();
            }
        }
    }

    public void LoseGame()
    {
        GameManager.SignalGameFailed();
    }

    public void WinGame()
    {
        GameManager.SignalGameSuccess();

    }
}
