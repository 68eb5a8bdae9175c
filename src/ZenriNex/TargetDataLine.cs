namespace ZenriNex
{
	/*
	 * 音声入力用のチャンネルクラス
	 */
	public class TargetDataLine : InputDataLine
	{
		/*
		 * コンストラクタ
		 */
		public TargetDataLine()
		{
		}
	}
}
