/*
 * Keeps one of three drawers active: key 1 for green, 2 for blue and 3 for red, and highlights the
 * matching label. On a WinEvent it disables all three drawers and shows the win text with the try
 * count. isInGame blocks switching from a win until the next ResetEvent, which restores the
 * starting setup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    bool levelWon;
    [SerializeField] private GameObject redDrawer;
    [SerializeField] private GameObject greenDrawer;
    [SerializeField] private GameObject blueDrawer;
    [SerializeField] private GameObject winText;
    [SerializeField] private TextMeshProUGUI red;
    [SerializeField] private TextMeshProUGUI green;
    [SerializeField] private TextMeshProUGUI blue;

    private bool isInGame = true;

    void Start()
    {
        // Green is the drawer active at the start.
        redDrawer.SetActive(false);
        blueDrawer.SetActive(false);
        greenDrawer.SetActive(true);

        EventBus.Subscribe<WinEvent>(LevelWin);
        EventBus.Subscribe<ResetEvent>(LevelReset);

        green.color = Color.green;
        red.color = Color.white;
        blue.color = Color.white;
    }

    void Update()
    {
        if(isInGame)
        {
            // Only one key is handled per frame, checked in the order 1, 2, 3.
            if(Input.GetKeyDown(KeyCode.Alpha1))
            {
                redDrawer.SetActive(false);
                blueDrawer.SetActive(false);
                greenDrawer.SetActive(true);
                green.color = Color.green;
                red.color = Color.white;
                blue.color = Color.white;
            }
            else if(Input.GetKeyDown(KeyCode.Alpha2))
            {
                greenDrawer.SetActive(false);
                redDrawer.SetActive(false);
                blueDrawer.SetActive(true);
                green.color = Color.white;
                red.color = Color.white;
                blue.color = Color.blue;
            }
            else if(Input.GetKeyDown(KeyCode.Alpha3))
            {
                greenDrawer.SetActive(false);
                blueDrawer.SetActive(false);
                redDrawer.SetActive(true);
                green.color = Color.white;
                red.color = Color.red;
                blue.color = Color.white;
            }
        }
    }

    public void LevelWin(WinEvent e)
    {
        levelWon = true;
        isInGame = false;

        // With every drawer off, no drawing is possible until a reset.
        redDrawer.SetActive(false);
        blueDrawer.SetActive(false);
        greenDrawer.SetActive(false);
        winText.SetActive(true);

        // BallController counts a try at each start, so a win on the first launch gives 1; a count
        // of 3 gives "Level passed in 3 tries!".
        if(e.tries==1)
            winText.GetComponent<TextMeshProUGUI>().text="Level passed first try!";
        else
            winText.GetComponent<TextMeshProUGUI>().text = "Level passed in " + e.tries.ToString() + " tries!";
    }

    public void LevelReset(ResetEvent e)
    {
        // After a win, a reset restores the initial green setup, its label and the keys, and hides
        // the win text; otherwise the current drawer stays active.
        if(levelWon)
        {
            levelWon=false;
            isInGame = true;

            redDrawer.SetActive(false);
            blueDrawer.SetActive(false);
            greenDrawer.SetActive(true);
            winText.SetActive(false);
            green.color = Color.green;
            red.color = Color.white;
            blue.color = Color.white;
        }
    }
}
