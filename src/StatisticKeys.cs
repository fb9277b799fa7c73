/// <summary>
/// Keys numbered 0 to 5 in declared order, so reordering them changes their integer values.
/// </summary>
public enum StatisticKeys
{
    PurchasedCount,
    ExpensiestPurchase,
    TotalScores,
    QuotasCount,
    TotalMoneyReceived,
    TotalMoneySpended
}
