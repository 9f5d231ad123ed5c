/*
 * Converts Korean text to its initial-consonant string, so a search made only of initial
 * consonants can match names by prefix or substring.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;


namespace SylaFen
{
    public static class Chosung
    {
    /// <summary>
    /// True only when the keyword holds at least one of the 19 initial consonants and nothing else
    /// besides whitespace.
    /// </summary>
    public static bool IsQuery(string kw)
        {
        if (string.IsNullOrWhiteSpace(kw))
            {
                return false;
            }
        bool has = false;
        foreach (char c in kw)
            {
            if (char.IsWhiteSpace(c)) continue;
            if (Array.IndexOf(CHO, c) < 0) return false;  // 초성 외 글자 섞임 → 일반 검색
            has = true;
            }
        return has;
        }

    // 초성 19자 (자음만)
    private static readonly char[] CHO = new[] { 'ㄱ', 'ㄲ', 'ㄴ', 'ㄷ', 'ㄸ', 'ㄹ', 'ㅁ', 'ㅂ', 'ㅃ', 'ㅅ', 'ㅆ', 'ㅇ', 'ㅈ', 'ㅉ', 'ㅊ', 'ㅋ', 'ㅌ', 'ㅍ', 'ㅎ' };

    // 문자열을 초성열로 변환 (공백 제거, 한글=초성, 그 외=원본)
    public static string Of(string s)
        {
        if (string.IsNullOrEmpty(s)) return "";
        var sb = new System.Text.StringBuilder(s.Length);
        foreach (char c in s)
        {
        if (char.IsWhiteSpace(c)) continue;
        // A precomposed Hangul syllable's initial consonant is its offset from U+AC00 divided by
        // 588; '나' is U+B098, offset 1176, giving index 2, 'ㄴ'.
        if (c >= 0xAC00 && c <= 0xD7A3)  // 한글 완성형
            sb.Append(CHO[(c - 0xAC00) / 588]);
        else
            sb.Append(c);
        }
        return sb.ToString();
        }

    // name이 kw의 초성에 매칭되는지. rule '1'=앞글자, 그 외=포함
    public static bool Match(string name, string kw, char rule)
        {
        // The keyword is converted too, so a full syllable such as "홍길" compares as "ㅎㄱ".
        string k = Of(kw);
        if (k.Length == 0) return false;
        string n = Of((name ?? "").Trim());
        return rule == '1' ? n.StartsWith(k, StringComparison.Ordinal) : n.IndexOf(k, StringComparison.Ordinal) >= 0;
        }
    }
}
