/*
 * Draws a two-choice statistics pie chart on the menu's statistics panel. GetData caches the title
 * and legend widgets, clears old wedges and shows a "checking" message. It then schedules
 * MakeChart 1.25 seconds later, so values must be filled in before that delay ends. MakeChart
 * builds one wedge from wedgePrefab per entry in values, sizes each by its share of the total, and
 * turns it to start where the previous wedge ended.
 */
using UnityEngine;
using UnityEngine.UI;

public class PieChart_Data : MonoBehaviour
{
    private GameObject pieVisual;
    public string[] title;
    private Text titleText;
    public string[] choices;
    public string[] choices_polish;
    private Text[] choicesText;
    private Image[] choicesText_color;
    public float[] values;
    public Color[] wedgeColors;
    public Image wedgePrefab;
    public int[] _gamejoltScoreID;

    public void GetData()
    {
        // The widget lookups run only while titleText is unset, so later calls reuse the cached
        // references. The legend has exactly two slots.
        if (titleText == null)
        {
            Transform _canvas = GameObject.Find("MenuCANVAS/extraPanel_Statistics").transform;

            titleText = _canvas.Find("_title").GetComponent<Text>();
            choicesText = new Text[2];
            choicesText_color = new Image[2];
            choicesText_color[0] = _canvas.Find("Choice0_color").GetComponent<Image>();
            choicesText[0] = _canvas.Find("Choice0").GetComponent<Text>();

            choicesText_color[1] = _canvas.Find("Choice1_color").GetComponent<Image>();
            choicesText[1] = _canvas.Find("Choice1").GetComponent<Text>();
        }

        pieVisual = GameObject.Find("MenuCANVAS/extraPanel_Statistics/PieVisual");
        // Old wedges are destroyed so that a repeated call does not stack a new chart over the
        // previous one.
        foreach (Image img in pieVisual.GetComponentsInChildren<Image>())
        {
            Destroy(img.gameObject);
        }
        string[] _thinking = new string[2] { "Checking for data...", "Sprawdzam dane..." };
        // The stored language value indexes two-entry arrays, and 1 picks the Polish text.
        titleText.text = _thinking[PlayerPrefs.GetInt("__Language")];

        choicesText[0].text = string.Empty;
        choicesText_color[0].color = Color.clear;

        choicesText[1].text = string.Empty;
        choicesText_color[1].color = Color.clear;

        Invoke("MakeChart", 1.25f);
    }

    public void MakeChart()
    {
        int LanguageCheck;
        LanguageCheck = PlayerPrefs.GetInt("__Language");

        // A zero in either of the first two values stops here, leaving no wedges and empty
        // legends.
        if (values[0] == 0 || values[1] == 0) //Not enough data
        {
            string[] _thinking = new string[2] { "NOT ENOUGH DATA TO DISPLAY", "BRAK DANYCH DO WYŚWIETLENIA" };
            titleText.text = _thinking[LanguageCheck];
            return;
        }
        titleText.text = title[LanguageCheck];

        float sum = 0;
        float angle = 0.0f;

        for (int i = 0; i < values.Length; i++)
        {
            sum += values[i];
        }
        for (int i = 0; i < values.Length; i++)
        {
            Image newWedge = Instantiate(wedgePrefab);
            newWedge.transform.SetParent(pieVisual.transform, false);
            newWedge.color = wedgeColors[i];
            // Each wedge fills its share of the circle: with values 3 and 1 the sum is 4, so the
            // fills are 0.75 and 0.25.
            newWedge.fillAmount = values[i] / sum;
            newWedge.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
            // The angle moves clockwise. The first wedge sits at 0 degrees, then the angle drops
            // by 0.75 × 360 to -270, where the second wedge starts.
            angle -= (newWedge.fillAmount * 360.0f);

            if (LanguageCheck == 1)
            {
                choicesText[i].text = choices_polish[i];
            }
            else
            {
                choicesText[i].text = choices[i];
            }
            choicesText_color[i].color = wedgeColors[i];
        }
    }
}
