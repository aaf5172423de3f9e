using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// SpecialKeyController
/// </summary>
public class SpecialKeyController
{
	/// <summary>
	/// Ｎｕｍ Ｌｏｃｋ キー
	/// </summary>
	private const byte VK_NUMLOCK = 0x90;
	/// <summary>
	/// ＰｒｏｃｅｓｓＫｅｙＥｖｅｎｔに、拡張キーが押されたことを知らせるためのフラグ
	/// </summary>
	private const uint KEYEVENTF_EXTENDEDKEY = 0x0001;
	/// <summary>
	/// ＰｒｏｃｅｓｓＫｅｙＥｖｅｎｔに、キーが放されたことを知らせるためのフラグ
	/// </summary>
	private const int KEYEVENTF_KEYUP = 2;
	/// <summary>
	/// ＰｒｏｃｅｓｓＫｅｙＥｖｅｎｔに、キーが押されたことを知らせるためのフラグ
	/// </summary>
	private const int KEYEVENTF_KEYDOWN = 0;

	/// <summary>
	/// 引数で指定した仮想キーに対応する状態（キーが押されているか押されていないか等）を返す
	/// </summary>
	/// <param name="keyCode">キーを示す仮想キーコード</param>
	/// <returns>上位バイトに押下情報、下位バイトにオンオフ情報（トグルキーの場合） オフの場合は0(=当然Falseを意味する)</returns>
	[DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
	private static extern short GetKeyState(
		int keyCode);

	[DllImport("user32.dll")]
	private static extern int GetKeyboardState(byte[] lpKeyState);

	[DllImport("user32.dll")]
	private static extern void keybd_event(
		byte bVk,
		byte bScan,
		uint dwFlags,
		int dwExtraInfo);


	/// <summary>
	/// 現在のNumlock状態を取得します。
	/// </summary>
	/// <returns>
	/// 現在のNumlock状態を返します。
	/// 状態がONの時にtrue、OFF時にfalseを返します。
	/// </returns>
	public static bool GetNumLock() {
		// Masking with 0xffff keeps both bytes, so this is true when the key is toggled on or held
		// down.
		return (GetKeyState(VK_NUMLOCK) & 0xffff) != 0;
	}

	/// <summary>
	/// Numlock状態を変更します。
	/// </summary>
	/// <param name="bState">変更したい状態を指定。状態がONで変更する場合にtrue、OFFで変更する場合にfalseを指定する。</param>
	/// <remarks>
	/// 呼び出し後のNumlockの状態が指定と異なる場合のみ、Numlock状態を変更。
	/// </remarks>
	public static void SetNumLock( bool bState ) {
		// 現在と状態と設定したい状態が異なる場合のみ、キーを押す
		if( GetNumLock() != bState ) {
			// Numlock + KeyUp
			keybd_event( VK_NUMLOCK, 0x45, KEYEVENTF_EXTENDEDKEY, 0 );
			// Without the key-up event the key would stay reported as down.
			keybd_event( VK_NUMLOCK, 0x45, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0 );			
		}
		return;
	}
}
