using System;

namespace telmeRex.API.Shared.Models.Payments;

/// <summary>
/// Информация по платежу необходимая клиенту VendingApp
/// </summary>
public class BillingInfo
{
    /// <summary>
    /// Есть множественные компенсации
    /// </summary>
    public bool IsMultiCompensation { get; set; }
    
    /// <summary>
    /// Разрешено привязывать карту
    /// </summary>
    public bool IsAllowToBindCard { get; init; }

    /// <summary>
    /// Начало действия компенсации
    /// (если <see cref="CompensationTimeFrom"/> == <see cref="CompensationTimeTo"/>, то компенсация действует весь день)
    /// </summary>
    public TimeSpan? CompensationTimeFrom { get; init; }

    /// <summary>
    /// Окончание компенсации
    /// (если <see cref="CompensationTimeFrom"/> == <see cref="CompensationTimeTo"/>, то компенсация действует весь день)
    /// </summary>
    public TimeSpan? CompensationTimeTo { get; init; }

    /// <summary>
    /// Массив периодов времени в которые начисляется компенсация
    /// </summary>
    public TimeSlot[] MultiCompensation { get; init; } = Array.Empty<TimeSlot>();
}

/// <summary>
/// Период времени начисления компенсации
/// </summary>
/// <param name="TimeFrom">начало действия компенсации</param>
/// <param name="TimeTo">окончание действия компенсации</param>
public record TimeSlot(TimeSpan? TimeFrom, TimeSpan? TimeTo);
