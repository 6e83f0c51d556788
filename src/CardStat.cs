/*
 * Holds one card's class, level, salary and stress resistance and shows them in TMP texts.
 * SettingValues fills the card from the selector or from CreateOpponent. StressOut and
 * RelaxingHero move stress resistance up and down, and a card that runs out is destroyed with an
 * effect. GetSolary destroys the card when it was not paid.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class CardStat : MonoBehaviour
{
    //Изображения по специализациям
    [SerializeField]
    private GameObject effectOut;
    [SerializeField]
    private TextMeshProUGUI _Level;
    [SerializeField]
    private TextMeshProUGUI _Solary;
    [SerializeField]
    private TextMeshProUGUI _StressResistance;
    [SerializeField]
    private Sprite[] imageSpecializations;
    [SerializeField]
    //Специализация(1 - Антиспамер, 2 - Пиарщик, 3 - Контент-менеджер, 4 - Оппонент)
    private int specialization;
    [SerializeField]
    private int level;
    public int Specialization { get { return specialization; } }
    public int Level { get { return level; } }
    [SerializeField]
    private int solary;
    public int Solary { get { return solary; } }
    [SerializeField]
    private int stressResistance;
    //Количество ходов для начала восстановления
    [SerializeField]
    private byte countStepsForRecovery;
    [SerializeField]
    private int minusReputation;
    public int MinusReputation { get { return minusReputation; } }
    [SerializeField]
    private OutgoingNumbers outgoingNumbers;
    [SerializeField]
    private Image image;
    [Space(15)]
    [Header("Параметры оппонента")]
    [SerializeField]
    private int levelEnemy;
    [SerializeField]
    private int solaryEnemy;
    [SerializeField]
    private int stressResistanceEnemy;
    //Количество пройденных ходов без учёса коллег
    private byte stressFreeSteps;
    //Проверка работника является ли он оппонентом
    private bool opponent;
    public bool Opponent { get { return opponent; } }

    public void SettingValues(int newClass, int newLevel, int newSolary)//Задание значений
    {
        specialization = newClass;
        level = newLevel;
        solary = newSolary;
        // The class is 1-based and the sprite array is 0-based. Class 3 gets a fixed size, class 4
        // (the opponent) is sized from the sprite bounds ×200, and the others from the bounds
        // ×100.
        image.sprite = imageSpecializations[specialization - 1];
        if (specialization - 1 == 2)
        {
            image.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(623, 572);
        }
        else if (specialization - 1 == 3)
        {
            image.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(imageSpecializations[specialization - 1].bounds.size.x * 200, imageSpecializations[specialization - 1].bounds.size.y * 200);
        }
        else
        {
            image.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(imageSpecializations[specialization - 1].bounds.size.x * 100, imageSpecializations[specialization - 1].bounds.size.y * 100);
        }
        _Level.text = level.ToString();
        _Solary.text = Convert.ToString(solary);
        // stressResistance is not set by this method, so the text shows the serialized or current
        // value.
        _StressResistance.text = Convert.ToString(stressResistance);
    }

    public void CreateOpponent()//Создание оппонента
    {
        // Opponent cards cannot be dragged and use the enemy values with class 4.
        GetComponent<DragNDrop>().enabled = false;
        opponent = true;
        SettingValues(4, levelEnemy, solaryEnemy);
    }

    public void Join()//Вступление в комнаду
    {
        opponent = false;
    }

    /// <summary>
    /// On true the card is kept; on false it is destroyed and the caller gets false.
    /// </summary>
    public bool GetSolary(bool received)//Уволен ли работник
    {
        if (received)
        {
            return true;
        }
        Destroy(this.gameObject);
        return false;
    }

    public bool StressOut(byte stress)//Добавление стресса сотруднику с учётом и без учёта лидера
    {
        // A step with no stress counts toward recovery. With countStepsForRecovery=3, every third
        // calm step restores 1, because RelaxingHero resets the counter.
        if (stress == 0)
        {
            stressFreeSteps++;
            if (stressFreeSteps >= countStepsForRecovery)
            {
                RelaxingHero(1);
            }
            return true;
        }
        else
        {
            outgoingNumbers.CreatingNumber(stress, true, false);
            // Example: resistance 3 and stress 2 leave 1, update the text and return true. Stress
            // 3 brings it to 0, spawns the effect, destroys the card and returns false.
            stressResistance -= stress;
            stressFreeSteps = 0;
            if (stressResistance <= 0)
            {
                Debug.Log("Работник выгорел");
                Instantiate(effectOut, new Vector3(gameObject.transform.position.x, transform.position.y, 0), gameObject.transform.rotation);
                Destroy(this.gameObject);
                return false;
            }
            else
            {
                _StressResistance.text = Convert.ToString(stressResistance);
                return true;
            }
        }
    }

    //Уменьшение стресса
    public void RelaxingHero(int newNerves)
    {
        stressFreeSteps = 0;
        outgoingNumbers.CreatingNumber(newNerves, true, true);
        stressResistance += newNerves;
        // Resistance is capped at 5, so relaxing at 5 still shows the number but adds nothing.
        stressResistance = stressResistance <= 5 ? stressResistance : 5;
        _StressResistance.text = Convert.ToString(stressResistance);
    }

    public int GetStress()
    {
        return stressResistance;
    }
}
