/*
 * Fills a cash history list just before the page shows. It asks HttpHandler.CashHistory for
 * records and deserializes the returned token into a list of dictionaries. It then writes
 * formatted create time, deal time and amount strings into CNYItem entries of CNYListCollection,
 * reusing existing items by index.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UIBinding;

public class CNYListPage : UIRoot<CNYListPage>
{
    protected override void OnUIShowBefor()
    {
        base.OnUIShowBefor();
        HttpHandler.CashHistory(obj =>
        {
            // A null data token skips the update and leaves the collection as it was.
            if(obj == null) return;
            ReadJson(obj.ToString());
        });
    }

    public class CNYItem : UIBinding.ItemContext
    {
        public void SetUI(string dateTime1, string dateTime2, string number)
        {
            this.DateTime1 = dateTime1;
            this.DateTime2 = dateTime2;
            this.Number = number;
        }

        [UIProperty] public string DateTime1 { get; set; }
        [UIProperty] public string DateTime2 { get; set; }
        [UIProperty] public string Number { get; set; }
    }

    public UIBinding.Collection<CNYItem> CNYListCollection { get; } = new UIBinding.Collection<CNYItem>();
    private const string CreateTimeKey = "createTime";
    private const string DealTimeKey = "dealWithTime";
    private const string AmountKey = "amount";

    private DateTime startDateTime = DateTime.MinValue;
    private DateTime StartDateTime
    {
        get
        {
            if (startDateTime == DateTime.MinValue)
            {
                startDateTime = new DateTime(1970, 1, 1, 8, 0, 0);
            }
            return startDateTime;
        }
    }

    private void ReadJson(string str)
    {
        List<Dictionary<string, object>> jList = JsonConvert.DeserializeObject<List<Dictionary<string,object>>>(str);
        
        for (var i = 0; i < jList.Count; i++)
        {
            // When GetItem gives null, a fresh item is created and appended, so items from an
            // earlier fill are overwritten in place.
            CNYItem item = CNYListCollection.GetItem(i);
            if (item == null) {
                item = new CNYItem ();
                CNYListCollection.Add (item);
            }
            // Each record must hold createTime, dealWithTime and amount; the times are parsed by
            // Convert.ToDateTime with the current culture.
            var createTime = Convert.ToDateTime(jList[i][CreateTimeKey].ToString());
            var dealtime = Convert.ToDateTime(jList[i][DealTimeKey].ToString());
            var amount = Convert.ToSingle(jList[i][AmountKey]);
            
            // An amount of 3.5 shows as 3.50, and a deal time at 9:07 in the evening shows its
            // hour and minute in 24-hour form as 21:07.
            item.SetUI(createTime.ToString("yyyy-MM-dd HH:mm"), dealtime.ToString("yyyy-MM-dd HH:mm"), amount.ToString("f2"));
        }
    }

    private void Close_Btn_Fun()
    {
        HidenUI();
    }

}
