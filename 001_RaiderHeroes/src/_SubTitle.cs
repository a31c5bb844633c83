/*
 * Plays subtitle lines on a Text component. SetLines supplies the lines, a per-line dubbing flag
 * and a total time. Update walks through the lines by time, waits _waitTime, then starts again
 * from the first line. BeginFromFirstChar writes that line out with each character white for a
 * dubbed line and gray otherwise, so the Text needs rich text on for the colour tags.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _SubTitle : MonoBehaviour
{
    [SerializeField]
    private float _interval;

    private float _waitTime;
    private string[] _lines;

    private float start_ts;
    private int count;
    private float cur_ts;
    private int _index;
    private float _haswaitting;

    private string _hexRGB;
    private char[] _charArr;

    private int[] _dubbing;

    void Start()
    {
        GetComponent<Text>().text = "";

        _hexRGB = ColorUtility.ToHtmlStringRGB(Color.white);
        _hexRGB = _hexRGB.Replace("#", "");
    }

    public void SetLines(string[] lines, int[] dubbing, float maxTime, float waitTime)
    {
        // An empty array is stored but stops here, leaving the old interval, and Update then skips
        // all work. With 12 s over four lines the interval is 3 s.
        _lines = lines;
        if (_lines.Length == 0)
        {
            return;
        }

        // average
        _interval = maxTime / _lines.Length;
        _waitTime = waitTime;

        // _dubbing needs an entry for every line index.
        _dubbing = dubbing;
    }

    void Update()
    {
        if (_lines == null || _lines.Length == 0)
        {
            return;
        }

        if (_index > _lines.Length - 1)
        {
            // start_ts 0 means the wait after the last line has not begun yet.
            if (start_ts == 0)
            {
                start_ts = Time.time;
            }

            cur_ts = Time.time - start_ts;
            if (cur_ts >= _waitTime)
            {
                _index = 0;
                _haswaitting = 0;
                start_ts = 0;
                cur_ts = 0;

                BeginFromFirstChar();
            }
        }
        else
        {
            cur_ts += Time.deltaTime;
            // A line holds for its length times the interval: five characters at 3 s each hold it
            // for 15 s.
            if (cur_ts >= _lines[_index].Length * _interval)
            {
                ++_index;
                cur_ts = 0;
            }
        }
    }

    private void SwitchLine(int index)
    {
        // Shows floor(cur_ts / _interval) + 1 characters of the current line, for example 3 at 7 s
        // with a 3 s interval, and stops once that passes the end of the array.
        if ((int)(cur_ts / _interval) > _charArr.Length - 1)
        {
            return;
        }

        for (var i = 0; i < (int)(cur_ts / _interval) + 1; i++)
        {
            _charArr[i] = _lines[_index][i];
        }

        var text = GetComponent<Text>();
        for (var i = 0; i < _charArr.Length; i++)
        {
            if (_dubbing[index] == 1)
            {
                text.text = text.text + "<color=#" + _hexRGB + ">" + _charArr[i] + "</color>";
            }
            else
            {
                text.text = text.text + "<color=#7C7C7C>" + _charArr[i] + "</color>";
            }
        }
    }

    private void BeginFromFirstChar()
    {
        var text = GetComponent<Text>();
        text.text = "";
        // Runs once, so each visible character is appended once.
        for (int i = 0; i < 1; ++i)
        {
            _charArr = new char[_lines[_index].Length];
            Array.Clear(_charArr, 0, _charArr.Length);
            // Copies every character.
            for (int j = 0; j < _charArr.Length; ++j)
            {
                _charArr[j] = _lines[_index][j];
            }
            for (var j = 0; j < _charArr.Length; ++j)
            {
                if (_dubbing[_index] == 1)
                {
                    text.text = text.text + "<color=#" + _hexRGB + ">" + _charArr[j] + "</color>";
                }
                else
                {
                    text.text = text.text + "<color=#7C7C7C>" + _charArr[j] + "</color>";
                }
            }
        }
    }
}
