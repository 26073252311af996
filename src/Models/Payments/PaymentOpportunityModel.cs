/*
 * Immutable snapshot of a payment: the amount due, the compensation and purse amounts, card and
 * debt flags, and a message. Every value is fixed in the constructor, and the timestamp is stored
 * as preformatted text.
 */
using System;
using System.Globalization;

namespace telmeRex.API.Shared.Models.Payments;

/// <summary>
/// Модель возможности оплаты
/// </summary>
public class PaymentOpportunityModel
{
    /// <summary>
    /// Сумма к оплате
    /// </summary>
    public decimal Sum { get; }
    
    /// <summary>
    /// Сумма компенсации
    /// </summary>
    public decimal CompensationSum { get; }

    /// <summary>
    /// Сумма к оплате через кошелёк
    /// </summary>
    public decimal PurseSum { get; }

    /// <summary>
    /// Дата и время
    /// </summary>
    public string SumDateTimeUtc { get; }

    /// <summary>
    /// У пользователя есть привязанная карта
    /// </summary>
    public bool HasBindingCard { get; }

    /// <summary>
    /// Может привязать карту к своему аккаунту
    /// </summary>
    public bool IsAllowToBindCard { get; }

    /// <summary>
    /// У пользователя есть долг
    /// </summary>
    public bool HasBankDebt { get; }

    /// <summary>
    /// Сообщение
    /// </summary>
    public string Message { get; }

    /// <summary>
    /// Ctor
    /// </summary>
    public PaymentOpportunityModel(decimal sum, decimal compensationSum, decimal purseSum, DateTime nowUtc, bool hasBindingCard,
        bool isAllowToBindCard, bool hasBankDebt, string message)
    {
        Sum = sum;
        CompensationSum = compensationSum;
        PurseSum = purseSum;
        // The format writes Z as a literal and converts nothing, so nowUtc must already be UTC or
        // the text names the wrong zone. Fractions of a second are dropped.
        SumDateTimeUtc = nowUtc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
        HasBindingCard = hasBindingCard;
        IsAllowToBindCard = isAllowToBindCard;
        HasBankDebt = hasBankDebt;
        Message = message;
    }
}
