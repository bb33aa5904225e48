/*
 * Shows a pooled toast message: the label takes the text and is sized to it, the background is
 * resized around it with padding, and DisposeObject, reached through EndCallback, pushes the
 * object back to PoolManager.
 */
using System.Text;
using UnityEngine;

namespace Bratara
{
    public sealed class UIToast : H5Layer
    {
        [SerializeField]
        private UILabel m_LabelText;
        [SerializeField]
        private UISprite m_SpriteBG;

        [SerializeField]
        private Vector2 kPADDING = new Vector2( 20, 20 );

        #region Initialize
        public override void DisposeObject()
        {
            SingletonGameObject<PoolManager>.Instance.Push<UIToast>( CacheGameObject );
        }
        #endregion Initialize

        public void Show( string _text )
        {
            m_LabelText.text = _text;
            m_LabelText.MakePixelPerfect();

            // A 200 by 40 label with the default (20,20) padding gives a 220 by 60 background.
            m_SpriteBG.SetDimensions(m_LabelText.width + (int)kPADDING.x, m_LabelText.height + (int)kPADDING.y);

            Show();
        }

        public void Show( int _textCode )
        {
            string _text = SingletonGameObject<TextManager>.Instance.GetText( _textCode );
            Show( _text );
        }

        public void ShowError( int _textCode )
        {
            StringBuilder textBuilder = new StringBuilder();
            textBuilder.Append( SingletonGameObject<TextManager>.Instance.GetText( _textCode ) );
            // Appends the code in brackets, so text "Failed" for code 1001 shows as "Failed
            // [1001]".
            textBuilder.Append( $" [{ _textCode }]" );

            Show( textBuilder.ToString() );

            textBuilder.Clear();
        }

        public void EndCallback()
        {
            DisposeObject();
        }
    }
}
