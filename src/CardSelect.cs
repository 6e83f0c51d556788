/*
 * Deals a choice of three cards as children of this object each time it is enabled, shows the
 * replace button with its remaining count, and on disable hides the buttons and hands card cleanup
 * to killScript. CreateCards picks a class from 1 to 3 and a level from 1 to 3 for every card. Two
 * counters, classMissingTurns and strongMissingTurns, live across deals: one pushes classes that
 * have been absent for a while, the other forces a level 2 or 3 card after two weak deals.
 * RunChangeCards deals again while replacements remain, and every redeal advances those counters
 * too.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CardSelect : MonoBehaviour
{
    [SerializeField]
    private GameObject card;//Карточка 
    private int changeCards;
    //Начальное количество замен    
    [SerializeField]
    private int changeCardsSaved;
    //Зарплата в зависимости от уровня
    [SerializeField]
    private int[] rangeSolary;
    //Вероятность выпадения "сильного" уровня(вероятность единицы)
    [SerializeField]
    private int probabilityStrongOne;
    //Вероятность выпадения "сильного" уровня(вероятность двойки)
    [SerializeField]
    private int probabilityStrongTwo;
    //Вероятность выпадения "сильного" уровня(вероятность тройки)
    [SerializeField]
    private int probabilityStrongThree;
    [SerializeField]
    private GameObject buttonDisable;
    [SerializeField]
    private GameObject buttonChange;
    [SerializeField]
    private GameObject example;
    [SerializeField]
    private TextMeshProUGUI changeText;
    [SerializeField]
    private KillAllChildren killScript;
    
    /// <summary>
    /// Index k holds the count for class k+1, and it moves once per dealt card, not once per deal.
    /// With classes {1,1,2}, class 1 ends at 1 (reset, reset, +1), class 2 at 0, and class 3 gains
    /// 3.
    /// </summary>
    private int[] classMissingTurns = new int[3]; // Счетчики для каждого класса
    private int strongMissingTurns; // Счетчик для сильных

    private void OnEnable()
    {
        // The replacement budget is refilled every time the selector is opened.
        changeCards = changeCardsSaved;
        changeText.text = "Поменять (" + changeCards.ToString() + ")";
        buttonDisable.SetActive(true);
        buttonChange.SetActive(true);
        if(example != null)
        {
            example.SetActive(true);
        }        
        CreateCards();      
    }


    private void CreateCards()
    {
        int[] classes = new int[3];

        // This is the previous card's class; it starts at 0, so the first card can never match it.
        int saveClass = 0;
        // It is not reset between cards. With three cards it reaches 2 only when cards 1 and 2
        // both repeat their predecessor, so the reroll below stops a triple.
        byte equalClassTimes = 0;
        for (int i = 0; i < 3; i++)
        {
            int currentClass = Random.Range(1, 4);

            // Проверяем классы, которые не выпадали 2+ раза
            List<int> necessaryClasses = new List<int>();
            // The counters still hold their values from earlier deals here, because they are only
            // updated after all classes and levels are chosen.
            for (int k = 0; k < 3; k++)
            {
                if (classMissingTurns[k] >= 2)
                {
                    necessaryClasses.Add(k + 1);
                }
            }

            //Если есть классы, которые не выпадали 2+ раза, то выбираем один из них
            if (necessaryClasses.Count > 0 && !necessaryClasses.Contains(currentClass))
            {
                // This override applies only when the roll is not already one of the needed
                // classes.
                currentClass = necessaryClasses[Random.Range(0, necessaryClasses.Count)];
            }

            if (saveClass == currentClass)
            {
                equalClassTimes++;
                if (equalClassTimes >= 2)
                {
                    // The reroll can replace a class forced above; it loops until the class
                    // differs from the previous card.
                    do
                    {
                        currentClass = Random.Range(1, 4);
                    }
                    while (saveClass == currentClass);
                }
            }
            classes[i] = currentClass;
            saveClass = currentClass;
        }

        // Random.Range(0, 100) gives 0 to 99, so 70 of the 100 values rewrite any set that is not
        // already two of one class plus one other. The rewrite discards the classes chosen above,
        // forced ones included.
        if (!IsTwoPlusOnePattern(classes) && Random.Range(0, 100) < 70)
        {
            CreateTwoPlusOnePattern(classes);
        }
        int[] strongs = new int[3];
        bool strongNecessary = false;
        for (int i = 0; i < 3; i++)
        {
            int currentStrong;
            // After two or more deals with no level 2+ card, the first card of this deal gets
            // level 2 or 3 (the integer Range excludes 4). strongNecessary limits this to one
            // card.
            if (strongMissingTurns >= 2 && !strongNecessary)
            {
                currentStrong = Random.Range(2, 4);
                strongNecessary = true;
            }
            else
            {
                // The thresholds are cumulative. With One=60 and Two=30, rolls 1 to 60 give level
                // 1, 61 to 90 give level 2, and 91 to 100 give level 3, so the level 3 chance is
                // whatever remains up to 100.
                byte probStrong = System.Convert.ToByte(Random.Range(1, 101));
                if (probStrong <= probabilityStrongOne)
                {
                    currentStrong = 1;
                }
                else if (probStrong <= probabilityStrongOne + probabilityStrongTwo)
                {
                    currentStrong = 2;
                }
                else
                {
                    currentStrong = 3;
                }
            }
            strongs[i] = currentStrong;
        }

        bool hasStrongTwoPlus = false;
        for (int i = 0; i < 3; i++)
        {
            if (strongs[i] >= 2)
            {
                hasStrongTwoPlus = true;
                break;
            }
        }

        if (hasStrongTwoPlus)
        {
            strongMissingTurns = 0;
        }
        else
        {
            strongMissingTurns++;
        }

        for (int i = 0; i < 3; i++)
        {
            // Обновляем счетчики пропусков для каждого класса
            for (int j = 0; j < 3; j++)
            {
                if ((j + 1) == classes[i])
                {
                    // Класс выпал - сбрасываем счетчик
                    classMissingTurns[j] = 0;
                }
                else
                {
                    // Класс не выпал - увеличиваем счетчик
                    classMissingTurns[j]++;
                }
            }

            // Values are written onto the template object before each Instantiate, so each clone
            // copies the values just set. rangeSolary is indexed by level-1 and needs at least
            // three entries.
            card.GetComponent<CardStat>().SettingValues(classes[i], strongs[i], rangeSolary[strongs[i]-1]);
            // DragNDrop uses this reference to close the selector once a card is clicked.
            card.GetComponent<DragNDrop>().cardSelect = this.gameObject;
            Instantiate(card, Vector2.zero, Quaternion.identity, this.transform);
        }
    }
    

    /// <summary>
    /// Returns true exactly when two classes match and the third differs: {2,2,1} gives true, while
    /// {3,3,3} and {1,2,3} give false.
    /// </summary>
    private bool IsTwoPlusOnePattern(int[] classes)
    {
        if (classes[0] == classes[1] && classes[1] == classes[2])
            return false;

        if ((classes[0] == classes[1] && classes[1] != classes[2]) ||
            (classes[0] == classes[2] && classes[2] != classes[1]) ||
            (classes[1] == classes[2] && classes[2] != classes[0]))
            return true;

        return false;
    }

    /// <summary>
    /// Overwrites the array in place with one random class on two cards and a different class on
    /// one random card.
    /// </summary>
    private void CreateTwoPlusOnePattern(int[] classes)
    {
        int baseClass = Random.Range(1, 4);
        int singleClass = baseClass;

        while (singleClass == baseClass)
        {
            singleClass = Random.Range(1, 4);
        }

        int singleCardIndex = Random.Range(0, 3);

        for (int i = 0; i < 3; i++)
        {
            if (i == singleCardIndex)
            {
                classes[i] = singleClass;
            }
            else
            {
                classes[i] = baseClass;
            }
        }
    }

    private void OnDisable()
    {
        buttonDisable.SetActive(false);
        buttonChange.SetActive(false);
        if (example != null)
        {
            example.SetActive(false);
        }
        killScript.KillEmAll();
    }

    public void RunChangeCards()
    {
        // When no replacements remain, the call does nothing; otherwise the old cards are cleared
        // before the new ones are dealt.
        if (changeCards > 0)
        {
            killScript.KillEmAll();
            CreateCards();
            changeCards--;
            changeText.text = "Поменять (" + changeCards.ToString() + ")";
        }
    }
}
