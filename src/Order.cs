/*
 * One order in an area. The specialization chooses which child of monstrs is shown, and the count,
 * kept between 1 and 5 while adding, appears in that child's first child text. Creating must run
 * before CreatingMonstrs or ExecutionOfOrders, because it finds the text component they update.
 */
using System;
using TMPro;
using UnityEngine;

public class Order : MonoBehaviour
{
    [SerializeField]
    private GameObject effectExecute;
    [SerializeField]
    private GameObject[] monstrs;
    private TextMeshProUGUI countMonstrs;
    private int count;   
    public int Count { get { return count; } }
    private int specialization;
    public int Specialization { get { return specialization; } }

    //Создание заказа
    public void Creating(int newSpecialization)
    {
        specialization = newSpecialization;
        // monstrs is indexed by specialization-1, so specialization 1 uses the first entry.
        monstrs[specialization-1].SetActive(true);
        countMonstrs = monstrs[specialization - 1].transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        count = 1;
        countMonstrs.text = Convert.ToString(count);
    }

    //Создание доп. "монстров"
    public void CreatingMonstrs(int NewMonstrs)
    {
        count += NewMonstrs;
        // Example: a count of 4 plus 3 is stored as 5.
        if (count > 5)
        {
            count = 5;
        }
        countMonstrs.text = Convert.ToString(count);
    }

    //Выполнение заказов в зоне
    public void ExecutionOfOrders(int orders)
    {
        count -= orders;
        if(count <= 0)
        {     
            // Destroy takes effect at the end of the frame, so the effect and text update below
            // still run and may show 0 or a negative count.
            Destroy(this.gameObject);
        }      
        Instantiate(effectExecute, gameObject.transform.position, gameObject.transform.rotation);
        countMonstrs.text = Convert.ToString(count);        
    }

    public int GetCount()
    {
        return count;
    }
}
