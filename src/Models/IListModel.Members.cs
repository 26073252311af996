/*
 * One page of a listing: Total counts every record in the selection, Items holds this page's
 * records and Page holds its number.
 */
namespace telmeRex.API.Shared.Models
{
    public partial interface IListModel<T>
    {
        /// <summary>
        /// Количество всего записей в выборке
        /// </summary>
        public int Total { get; }

        /// <summary>
        /// Текущая страница
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// Список записей
        /// </summary>
        public IEnumerable<T> Items { get; set; }
    }
}
