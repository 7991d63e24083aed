/*
 * Decides at scene start whether the player can claim a daily cash reward, by comparing today's
 * month and day with those saved in PlayerPrefs at the last claim. Start works out the amount and
 * the streak count, then shows the offer text and the claim button. GetReward, run after Start,
 * saves today's date and the streak, then adds the cash to the saved total.
 */
using UnityEngine;

using System;


[Serializable]
public class DailyReward : MonoBehaviour
{
    public TextMesh text;
    public GameObject button;
    int month;
    int day;
    int cash;
    int row;

    public DailyReward()
    {
        month = DateTime.Now.Month;
        day = DateTime.Now.Day;

        cash = 3000;
    }

    public virtual void Start()
    {
        string str = string.Empty;

        month = DateTime.Now.Month;
        day = DateTime.Now.Day;

        row = 0;

        int give = 0;

        if (PlayerPrefs.HasKey("LastPlayedM"))
        {
            int m = PlayerPrefs.GetInt("LastPlayedM");
            int d = PlayerPrefs.GetInt("LastPlayedD");
            row = PlayerPrefs.GetInt("LastPlayedRow");

            // give is 2 when the day is exactly one higher in the same month, or when the month
            // changed and today is the 1st. It is 1 for any other new date, and stays 0 on the
            // same date.
            if (day - d == 1 && month == m)
                give = 2;
            else
            {
                if (month != m && day == 1)
                    give = 2;
                else if (day != d || month != m)
                    give = 1;
            }
        }
        else
            give = 1;


        if (Debug.isDebugBuild)
            Debug.Log("day: " + day + "  month: " + month);

        if (give > 0)
        {
            button.SetActive(true);

            cash = 3000;

            str = Trl.Get("tuDailyReward") + "  $3,000";

            // For give 1, the streak is reset to 0, so GetReward saves 1.
            if (give == 2)
            {

                str += "\n\n" + Trl.Get("tuDailyRewardBonus") +
                           "\n         " + row + " x $" + 500 + " = " + Format.Cash(row * 500);

                // With row 4, the bonus is 2000, so cash becomes 5000; on June 1 the special bonus
                // adds 6000 more.
                cash += row * 500;

                if (day == 1 && month == 6 && row > 0)
                {
                    str += "\nSpecial Bonus: " + Format.Cash(3 * row * 500);
                    cash += 3 * row * 500;
                }

                str += "\n\n" + Trl.Get("tuDailyRewardTotal") + "  " + Format.Cash(cash);
            }
            else
                row = 0;

            text.text = str;
        }
        else
            button.SetActive(false);
    }


    public virtual void GetReward()
    {
        PlayerPrefs.SetInt("LastPlayedM", month);
        PlayerPrefs.SetInt("LastPlayedD", day);
        // Next Start reads this incremented value back as row.
        PlayerPrefs.SetInt("LastPlayedRow", row + 1);

        SaveWrapper.SetInt("Cash", SaveWrapper.GetInt("Cash") + cash);
        PlayerPrefs.Save();
        SaveWrapper.Save();

        button.SetActive(false);
    }

    public virtual void Main() { }
}
