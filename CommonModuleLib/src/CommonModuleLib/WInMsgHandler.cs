/*
 * Keyboard message filter that lets the user recall a PTZ preset. The user holds Ctrl, types
 * digits on the numeric keypad and presses Enter, which calls deleFunction_Request with COM_PRESET
 * and Preset_Go. The filter does nothing until bActivate is set true. It returns false for every
 * message, so normal key handling still runs.
 */
using System.Windows;
using System.Windows.Forms;
using System.Diagnostics ;
using CommonLib;
using System.Runtime.InteropServices;

namespace CommonModuleLib
{
	internal class WinMsgHandler : IMessageFilter 
	{
		private const int	WM_KEYDOWN				= 0x0100;
		private const int	WM_KEYUP				= 0x0101;

		private const int	VK_RETURN				= 0x0D ; 
		private const int	VK_SHIFT				= 0x10 ;
		private const int	VK_CONTROL				= 0x11 ;

		private const int	VK_LCONTROL				= 0xA2 ;
		private const int	VK_RCONTROL				= 0xA3 ;

		private const int	VK_NUMPAD0				= 0x60 ;
		private const int	VK_NUMPAD1				= 0x61 ;
		private const int	VK_NUMPAD2				= 0x62 ;
		private const int	VK_NUMPAD3				= 0x63 ;
		private const int	VK_NUMPAD4				= 0x64 ;
		private const int	VK_NUMPAD5				= 0x65 ;
		private const int	VK_NUMPAD6				= 0x66 ;
		private const int	VK_NUMPAD7				= 0x67 ;
		private const int	VK_NUMPAD8				= 0x68 ;
		private const int	VK_NUMPAD9				= 0x69 ;

		[DllImport("User32.dll", EntryPoint="GetKeyState")]
        public static extern short GetKeyState(int keyCode);

		private UserControl		m_hWndCtrl ;

		private bool			m_bActivate = false;
        public bool bActivate
        {
            set { m_bActivate = value;}
        }

		/// <summary>
		/// Ctrl state tracked from key messages. Digits count only while it is set and GetKeyState
		/// also reports Ctrl down, meaning a negative value with the high bit set.
		/// </summary>
		private bool			m_bCtrlKey	= false ;	
		/// <summary>
		/// Preset number built digit by digit. Ctrl with numpad 1, numpad 2, then Enter gives 1,
		/// then 12, and sends preset 12.
		/// </summary>
		private int				m_nPresetNum = 0 ;

		public DeleFunction_Request deleFunction_Request = null ;

		public delegate void DeleFunction_Request( PTZ_COMMAND Func_Command, PTZ_ACTION Func_Action, uint m_nIndex ) ;

		//constructor
		public WinMsgHandler(System.Windows.Forms.UserControl ctrl)
		{
			m_hWndCtrl = ctrl;
		}

		public void Dispose()
		{
			if( m_hWndCtrl != null )
			{
				m_hWndCtrl = null;
			}
		}

		public bool PreFilterMessage(ref Message m) 
		{
			if( m_bActivate == false)
				return false ;
			
			int	ival ;

			if( m.Msg == WM_KEYDOWN )  
			{
				ival = m.WParam.ToInt32() ;

				if ( ( ival & VK_CONTROL ) == VK_CONTROL )	
					m_bCtrlKey = true ;

				if ( m_bCtrlKey == true && GetKeyState(VK_CONTROL) < 0 )
				{
					if ( VK_NUMPAD0 <= ival && ival <= VK_NUMPAD9 )	
						m_nPresetNum = m_nPresetNum*10 + ( ival - VK_NUMPAD0 );	

					if ( ival == VK_RETURN )					
					{ 						
						// Only 0 to 255 are sent. The number resets after Enter either way.
						if((m_nPresetNum >= 0) && (m_nPresetNum < 0x100))
						{
							if( deleFunction_Request != null )
							{
								deleFunction_Request( PTZ_COMMAND.COM_PRESET, PTZ_ACTION.Preset_Go, (uint)m_nPresetNum);
								Trace.WriteLine( 
									string.Format( 
										"[ENTER] : Preset = {0}", m_nPresetNum)) ;   
							}
						}

						m_nPresetNum	= 0 ;  
					}


					return false ;
				}

				// Reached only when Ctrl isn't held, so any plain key press discards a partly
				// typed number.
				m_nPresetNum	= 0 ;  

			}

			else if(m.Msg == WM_KEYUP)  
			{
				ival = m.WParam.ToInt32() ;

				if ( ( ival & VK_CONTROL ) == VK_CONTROL )	
					m_bCtrlKey = false ;
			}
			return false;
		}
		
	}
}
