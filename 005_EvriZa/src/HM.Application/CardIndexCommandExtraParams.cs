using ATL;
using Lorvomex.Common.Handel.Types;

namespace HM.Application
{
    #region CardIndexCommandExtraParams
    /// <summary>
    /// Klasa agregująca dodatkowe informacje związane z poleceniem karty indeksowej.
    /// </summary>
    public class CardIndexCommandExtraParams
    {
        #region Fields

        #region _domain
        /// <summary>
        /// Obsługiwany dokument
        /// </summary>
        public uint Domain;
        #endregion

        #region _content
        /// <summary>
        /// Zawartość dokumentu
        /// </summary>
        public uint Content;
        #endregion

        #region _how
        /// <summary>
        /// Sposób obsługi poleceń
        /// </summary>
        public uint How;
        #endregion

        #region _param
        /// <summary>
        /// Dodatkowy parametr polecenia
        /// </summary>
        public uint Param;
        #endregion

        #region _name1

        /// <summary>
        /// Nazwa 1
        /// </summary>
        public string Name1;
        #endregion

        #region _name2
        /// <summary>
        /// Nazwa 2
        /// </summary>
        public string Name2;
        #endregion

        #region _fullLoad
        /// <summary>
        /// Czy pobrać pełną (true) czy niepełną (false) wersję kartoteki.
        /// </summary>
        public bool FullLoad;
        #endregion

        #endregion

        #region Constructors

        #region CardIndexCommandExtraParams
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="item">Element menu Karty Indeksowej</param>
        public unsafe CardIndexCommandExtraParams(CardIndexMenuItem* item)
        {
            // Each field gets its default here: zero, null or false. FullLoad is never read from
            // the item, so it always stays false.
            Domain = 0;
            Content = 0;
            How = 0;
            Param = 0;
            Name1 = null;
            Name2 = null;
            FullLoad = false;

            // The item pointer is dereferenced without a null check, so it must point to a valid
            // menu item. The four numeric fields are cast to uint.
            Domain = (uint)item->_c_fDomain;
            Content = (uint)item->_c_fContent;
            How = (uint)item->_c_fHow;
            Param = (uint)item->_c_fParam;
            Name1 = null;
            // A name stays null when the item's text is empty, so callers must expect null rather
            // than an empty string.
            ho* s1 = (&item->_c_textTMP1);
            if (!ho.IsEmpty(s1))
            {
                Name1 = new string(ho.bq_cwidestr(s1));
            }

            Name2 = null;
            ho* s2 = (&item->_c_textTMP2);
            if (!ho.IsEmpty(s2))
            {
                Name2 = new string(ho.bq_cwidestr(s2));
            }
        }
        #endregion

        #endregion

    }
    #endregion

}
