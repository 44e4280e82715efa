/*
 * Wraps Japanese text for UI display and strips emoji. AddLinefeed(Text, ...) measures each
 * character with the Text's layout generator, following <size> tags, and inserts a newline once a
 * line passes the given width. AddLinefeed(string, int) does the same by character count. Both
 * skip characters inside <...> tags and call LineBreak, which backs up over characters barred from
 * starting a line (JP_HYP_HEAD) or ending one (JP_HYP_BACK). RemoveEmoji drops surrogates, joiners
 * and characters that IsExcludeMark flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class TextConvert {

	//禁止文字列（日本語）を描画した場合の禁則処理文字列
	private static readonly string JP_HYP_HEAD = "、。.,)]｝）〕〉》」』】｠»ァィゥェォッャュョヮヵヶっぁぃぅぇぉっゃゅょゎー-？?！!ゝゞヽヾ:：";
	private static readonly string JP_HYP_BACK = "([【「『{";

	//-----------------------------------------------------------------
	public static string AddLinefeed(Text textArea, string message, float width)
	{
		StringBuilder result = new StringBuilder();
		float currentWidth = 0f;
		
		//フォントのサイズを考慮して幅を決める
		float defaultFontSize = textArea.fontSize;
		float fontSize = defaultFontSize;
		int currentIndex = 0;
		
		bool isTagString = false;
		// Each character is measured on its own with these settings and divided by pixelsPerUnit,
		// so spacing between neighbouring characters is not counted.
		TextGenerator cachedGenerator = textArea.cachedTextGeneratorForLayout;
		TextGenerationSettings setting = textArea.GetGenerationSettings(Vector2.zero);
		float unitOfPixels = textArea.pixelsPerUnit;
		
		int i = 0;
		for ( ; i < message.Length; i++ )
		{
			switch ( message[ i ] )
			{
			case '\n':
				// Copies up to and including the newline and resets the running width, since an
				// explicit break starts a new line.
				result.Append ( message.Substring( currentIndex, i - currentIndex + 1 ) );
				currentWidth = 0;
				currentIndex = i + 1;
				break;
			case '<':
				isTagString = true;
				// Only the start of each tag is inspected: a closing tag containing "/size"
				// restores the base size, while an opening one containing "size" parses the text
				// from "<size=" up to '>' with quotes removed; <size=40> sets fontSize to 40.
				if ( i + 1 < message.Length && message[ i + 1 ] == '/' )
				{
					if ( i + 6 < message.Length && message.Substring( i, 6 ).Contains( "/size" ) )
					{
						fontSize = defaultFontSize;
					}
				}
				else
				{
					if ( i + 6 < message.Length && message.Substring( i, 5 ).Contains( "size" ) )
					{
						int offset = i + 6;
						int to = message.IndexOf('>',i);
						string fontSizeStr = message.Substring( offset, to - offset );
						
						fontSizeStr = fontSizeStr.Replace("\"", string.Empty);
						fontSize = int.Parse( fontSizeStr );
					}
				}
				break;
			case '>':
				isTagString = false;
				break;
			default:
				if ( !isTagString )
				{
					// Widths scale by tag size over base size; with a Text fontSize of 20 inside
					// <size=30>, each character counts 1.5 times its measured width.
					float rateFontSize = fontSize / defaultFontSize;
					float charWidth = (cachedGenerator.GetPreferredWidth (message[ i ].ToString( ), setting) / unitOfPixels) * rateFontSize;
					currentWidth += charWidth;
					
					if ( currentWidth > width )
					{
						// Character i overflowed; LineBreak(i - 1) returns how many characters to
						// carry to the next line so that none that is forbidden starts or ends a
						// line, and the text is cut at i - backCount.
						int backCount = LineBreak( message, i -1 );
						result.Append ( message.Substring( currentIndex, i - currentIndex - backCount ) );
						//改行禁止文字が行頭に来るなら改行しない
						if( i - backCount + 1 < message.Length && message[ i - backCount ] != '\n' ){ 
							result.Append('\n');
						}
						currentIndex = i - backCount;
						
						//禁則文字分の幅を計算し直す.(クソ重要)
						float backWidth = 0f;
						for(;backCount>0;backCount--)
						{
							rateFontSize = fontSize / defaultFontSize;
							charWidth = ( cachedGenerator.GetPreferredWidth( message[ i - backCount ].ToString( ), setting ) / unitOfPixels ) * rateFontSize;
							
							backWidth += charWidth;
						}
						
						// With nothing carried, the new line starts at the width of character i
						// alone.
						currentWidth = charWidth + backWidth; 
					}
				}
				break;
			}
		}
		
		//ケツの処理
		if(i - currentIndex > 0){
			result.Append ( message.Substring( currentIndex, i - currentIndex ) );
		}
		
		return result.ToString();
	}
	
	/// <summary>
	/// 行を計算して返す.
	/// </summary>
	public static string AddLinefeed ( string message, int lineSpan )
	{
		// Messages no longer than lineSpan are returned untouched, before any \r\n is normalized.
		if ( message.Length <= lineSpan )
		{
			return message;
		}

		StringBuilder result = new StringBuilder ();
		message = message.Replace( "\r\n", "\n" );

		int currentIndex = 0;
		int backCount = 0;

		bool isTagString = false;
		//改行箇所を挿入しながら走査する
		int i = 0;
		for ( ; i < message.Length; i++ )
		{
			switch ( message[ i ] )
			{
			case '\n':
				result.Append ( message.Substring( currentIndex, i + 1 - currentIndex ) );
				currentIndex = i + 1;
				backCount = 0;
				break;
			case '<':
				isTagString = true;
				break;
			case '>':
				isTagString = false;
				break;
			default:
				if( !isTagString )
				{
					backCount++;
					// lineSpan counts visible characters only. For "あいう。え" with span 3, LineBreak
					// at 'う' returns 1 because '。' may not open a line, so "あい" plus a newline is
					// emitted and i rewinds so that "う。え" is scanned as the next line.
					if ( backCount == lineSpan )
					{
						int linebreak = LineBreak( message, i );
						result.Append ( message.Substring( currentIndex, i +1 - currentIndex -linebreak ) );
						//改行禁止文字が行頭に来るなら改行しない
						if( i + 1 < message.Length && message[ i + 1 ] != '\n' ){ 
							result.Append ("\n");
						}
						i -= linebreak;
						currentIndex = i + 1;
						backCount = 0;
					}
				}
				break;
			}
		}
		//最終行の計算
		if ( i - currentIndex > 0 )
		{
			result.Append ( message.Substring( currentIndex, i - currentIndex ) );
		}
		
		return result.ToString();
	}
	/// <summary>
	/// 指定インデックスまでの文字配列をを遡って、禁則処理を施した上の解析用改行帰らずインデックスを返す 
	/// </summary>
	public static int LineBreak(string str, int lineEndIndex)
	{
		int result = 0;
		if ( lineEndIndex + 1 < str.Length )
		{
			// First backs over characters that may not start a line, beginning with the one after
			// lineEndIndex, then from that point over characters that may not end one; the total
			// is how many characters move down.
			for( ; IsJpHyphenationHead(str [ lineEndIndex - result + 1]) ; result++ );
		}
		for( ; IsJpHyphenationBack(str [ lineEndIndex -result ]) ; result++ );
		return result;
	}

	//行頭に来てはいけない文字か
	public static bool IsJpHyphenationHead ( char ch )
	{
		return JP_HYP_HEAD.IndexOf( ch ) >= 0;
	}

	//行末に来てはいけない文字か
	public static bool IsJpHyphenationBack ( char ch )
	{
		return JP_HYP_BACK.IndexOf( ch ) >= 0;
	}

	//絵文字ライブラリの出力に利用している暫定文字を画面に表示しない
	//＃こうしないと文字によっては出力がおかしくなる。
	public static string RemoveEmoji(string str){

		StringBuilder result = new StringBuilder();
		for(int i = 0 ; i < str.Length ; i++){
			//ゼロ幅合成　サロゲート時も同様にデータスキップ対象＋次の文字がサロゲートなら更に＋１で対応
			if(i + 1 < str.Length && char.IsSurrogatePair(str[i], str[i + 1])){
				//サロゲートでかつ、Zero-width joiner対応
				i++;
				i += IsZeroWidthJoiner(str,i) ? 1 : 0;
				continue;
			} else if(char.IsSurrogate(str[i])){
				// A lone surrogate is dropped, and so is a joiner right after it.
				i += IsZeroWidthJoiner(str,i) ? 1 : 0;
			} else if(!IsExcludeMark(str[i])){
				result.Append(str[i]);
			}			
		}	
		return result.ToString();
	}

	//サロゲートではない、除外対象の文字が来たらtrue
	static bool IsExcludeMark(char ch)
	{
		bool result = false;
		// BitConverter returns the code unit's bytes in machine order; on little-endian machines
		// index 1 is the high byte, so the tests below select blocks by high byte and, inside one
		// block, by low byte.
		byte[] binaryCode = System.BitConverter.GetBytes(ch);
		
		if(binaryCode[1] >= (byte)0x23 && binaryCode[1] < (byte)0x26){
			result = true;
		}else if(binaryCode[1] == (byte)0x26){
			if((byte)0x00 < binaryCode[0] && binaryCode[0] <= (byte)0x04){
				result = true;
			}else if((byte)0x07 < binaryCode[0] && binaryCode[0] < (byte)0x68){
				result = true;
			}else if(binaryCode[0] >= (byte)0x6c){
				result = true;
			}
		}else if(binaryCode[1] >= (byte)0x27 && binaryCode[1] < (byte)0x30){
			result = true;
		}else if(binaryCode[1] >= (byte)0xe0 && binaryCode[1] <= (byte)0xf8){
			result = true;
		}
		
		return result;
	}

	static bool IsZeroWidthJoiner(string str , int targetIndex )
	{
		if ( targetIndex + 1 < str.Length && str[targetIndex + 1] == ( char )0x200D )
		{
			return true;
		}
		return false;
	}

	static bool IsSkipCharCode(string str , int targetIndex )
	{
		if ( targetIndex + 1 < str.Length )
		{
			// Tests the unit after targetIndex, not the one at targetIndex.
			int code =  str[targetIndex + 1];
			if( code == 0xfe0e || code == 0xfe0f )
			{
				return true;
			}else if( code >= 0x20dd && code <= 0x20e4 ){
				return true;
			}
		}
		return false;
	}
}
