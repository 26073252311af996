namespace telmeRex.API.Shared.Models
{
    /// <summary>
    /// Настройки внутреннего взаимодействия компонентов
    /// </summary>
    public partial interface ITelmeRexApiDomainsSettings
    {
        /// <summary>
        /// Домен интерфейсов системы
        /// </summary>
        public string RestaurantApi { get; set; }

        /// <summary>
        /// Домен сервиса для авторизации и управления пользователями организаций
        /// </summary>
        public string CoreApi { get; set; }

        /// <summary>
        /// Домен сервиса для обработки вендинговых операций
        /// </summary>
        public string VendingApi { get; set; }
    }
}
