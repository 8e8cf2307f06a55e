/*
 * Holds every data table in static fields for global lookup. LoadAllTables must run before any
 * table is read: it creates each table and fills it from a TextAsset under the DataTable resource
 * path, loading the localization file named by CurrentLanguage last. Release empties and drops
 * them all, so later reads need another load.
 */
using UnityEngine;

public static class DataLoader
{
    public static Table_Shop t_shop = null;
    public static Table_BubbleData t_bubbleData = null;
    public static Table_Advertisement t_advertisement = null;
    public static Table_Achievement t_achievement = null;
    public static Table_DailyPrize t_dailyPrize = null;
    public static Table_Object t_object = null;
    public static Table_Item t_item = null;
    public static Table_FieldItem t_fieldItem = null;
    public static Table_Localization t_textList = null;

    /// <summary>
    /// Read only inside LoadAllTables, so a change takes effect on the next load; the default loads
    /// Localize/Localize_ko.
    /// </summary>
    public static string CurrentLanguage = "Localize_ko";  //기본값으로 한글을 설정

    public static void LoadAllTables()
    {
        t_shop = new Table_Shop();
        t_bubbleData = new Table_BubbleData();
        t_advertisement = new Table_Advertisement();
        t_achievement = new Table_Achievement();
        t_dailyPrize = new Table_DailyPrize();
        t_object = new Table_Object();
        t_item = new Table_Item();
        t_fieldItem = new Table_FieldItem();
        t_textList = new Table_Localization();

        t_shop.LoadData(ResourceManager.LoadResourceOnly(enumPathType.DataTable, "ShopData") as TextAsset);
        t_bubbleData.LoadData(ResourceManager.LoadResourceOnly(enumPathType.DataTable, "BubbleDataData") as TextAsset);
        t_advertisement.LoadData(ResourceManager.LoadResourceOnly(enumPathType.DataTable, "AdvertisementData") as TextAsset);
        t_achievement.LoadData(ResourceManager.LoadResourceOnly(enumPathType.DataTable, "AchievementData") as TextAsset);
        t_dailyPrize.LoadData(ResourceManager.LoadResourceOnly(enumPathType.DataTable, "DailyPrizeData") as TextAsset);
        t_object.LoadData(ResourceManager.LoadResourceOnly(enumPathType.DataTable, "ObjectData") as TextAsset);
        t_item.LoadData(ResourceManager.LoadResourceOnly(enumPathType.DataTable, "ItemData") as TextAsset);
        t_fieldItem.LoadData(ResourceManager.LoadResourceOnly(enumPathType.DataTable, "FieldItemData") as TextAsset);
        
        // A null or empty language is replaced with Localize_en before the resource path is built.
        if(string.IsNullOrEmpty(CurrentLanguage))
        {
            CurrentLanguage = "Localize_en";
        }
        t_textList.LoadData(ResourceManager.LoadResourceOnly(enumPathType.DataTable, "Localize/" + CurrentLanguage) as TextAsset);
    }

    /// <summary>
    /// Dereferences every table before nulling it, so calling this before LoadAllTables, or twice
    /// in a row, throws a NullReferenceException at t_shop.
    /// </summary>
    public static void Release()
    {
        t_shop.Data.Clear();
        t_bubbleData.Data.Clear();
        t_advertisement.Data.Clear();
        t_achievement.Data.Clear();
        t_dailyPrize.Data.Clear();
        t_object.Data.Clear();
        t_item.Data.Clear();
        t_fieldItem.Data.Clear();
        t_textList.Data.Clear();

        // Clearing first empties the Data collections even for code still holding a table
        // reference; nulling then drops this class's own references.
        t_shop = null;
        t_bubbleData = null;
        t_advertisement = null;
        t_achievement = null;
        t_dailyPrize = null;
        t_object = null;
        t_item = null;
        t_fieldItem = null;
        t_textList = null;
    }
}
