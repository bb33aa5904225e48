/*
 * H5Object base that gives derived classes a shared product record field.
 */
namespace Bratara
{
    public abstract class UIBasedProduct : H5Object
    {
        #region Protected Fields
        protected BASED_PRODUCT_DATA m_Data;
        #endregion
    }
}
