/*
 * Popup keypad that collects a fixed-length string of digits and hands it to a callback. Digits
 * come from button clicks or the keyboard and fill the Text slots in order. The slot count is the
 * required length, and the callback fires as soon as every slot is filled, or on submit when full.
 * Callers set the callback through InitWindow before input starts.
 */
using Components.Effects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Components.PopupWindow
{
    public class BaseNumPadWindow : PopupWindow
    {
        public float ErrorShowTime = 2.0f;
        /// <summary>
        /// Display slots, one per digit; their count is the required length of the number.
        /// </summary>
        public Text[] numTextList;
        public Toast ErrorToast;

        protected Animator m_AnimController;
        protected NumTextList m_textList;
        protected Action<string> _onGotNumCallback;

        protected override void Awake()
        {
            base.Awake();
            // NumTextList wraps this same array, so it writes straight into these slots and clears
            // them on construction.
            m_textList = new NumTextList(numTextList);
            // ShowError needs an Animator on this object that has an Invalid trigger.
            m_AnimController = GetComponent<Animator>();
        }

        protected void InitWindow(Color? gameColor, Action<string> getNumCallback)
        {
            // A color set is applied only when a color is passed, which recolors the window
            // through ColorSet's setter; null keeps the current colors.
            if (gameColor != null)
            {
                ColorSet = new WindowColors(gameColor.Value);
            }
            _onGotNumCallback = getNumCallback;
        }

        public void ShowError(string error)
        {
            m_AnimController.SetTrigger("Invalid");
            ErrorToast.Show(error, ErrorShowTime);
        }

        public void OnNumButtonClick(int num)
        {
            m_textList.Append(num);
            // With four slots, the fourth digit makes Length 4 and delivers the number without
            // pressing submit.
            if (m_textList.Length == GetNumLength())
            {
                OnGetNumber();
            }
        }

        public void OnDeleteButtonClick()
        {
            m_textList.RemoveLast();
        }

        public void OnResetButtonClick()
        {
            // Reset clears the digits but keeps the window open; cancel also clears them before
            // hiding.
            m_textList.Clear();
        }

        public void OnCancelButtonClick()
        {
            CloseView();
        }

        public void OnSubmitButtonClick()
        {
            if (m_textList.Length == GetNumLength())
            {
                OnGetNumber();
            }
        }

        /// <summary>
        /// Tracks how many leading Text slots hold digits. Append writes only at curLength, and
        /// RemoveLast clears the slot it gives up.
        /// </summary>
        protected class NumTextList
        {
            public IEnumerable<Text> Controls
            {
                get
                {
                    return textList.AsEnumerable();
                }
            }

            Text[] textList;
            public NumTextList(Text[] textList)
            {
                this.textList = textList;
                Clear();
            }

            int curLength;
            public int Length
            {
                get
                {
                    return curLength;
                }
            }

            public string Value
            {
                get
                {
                    // Concatenates the filled slots in order; for example, digits 4, 0 and 7 give
                    // "407".
                    var stringBuilder = new StringBuilder(curLength);
                    for (int i = 0; i < curLength; i++)
                    {
                        stringBuilder.Append(textList[i].text);
                    }
                    return stringBuilder.ToString();
                }
            }

            public void Clear()
            {
                var list = Controls;
                foreach (var ctrlList in list)
                {
                    ctrlList.text = string.Empty;
                }
                curLength = 0;
            }

            public bool Append(int num)
            {
                // Digits beyond capacity are dropped, and the call reports this by returning
                // false.
                if (curLength >= textList.Length)
                {
                    return false;
                }
                textList[curLength].text = num.ToString();
                curLength += 1;
                return true;
            }

            public bool RemoveLast()
            {
                if (curLength == 0)
                {
                    return false;
                }
                curLength -= 1;
                textList[curLength].text = string.Empty;
                return true;
            }
        }

        private int GetNumLength()
        {
            return numTextList.Length;
        }

        private void CloseView()
        {
            m_textList.Clear();
            Hide();
        }

        void OnGetNumber()
        {
            if (_onGotNumCallback != null)
            {
                _onGotNumCallback(m_textList.Value);
            }
        }

        void Update()
        {
            // On the keyboard, Backspace or Delete removes a digit and Escape clears all.
            // Otherwise the first typed character is used if it is 0 to 9, so only one digit is
            // taken per frame.
            if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete))
            {
                OnDeleteButtonClick();
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnResetButtonClick();
            }
            else if (Input.anyKeyDown && (Input.inputString.Length > 0))
            {
                var c = Input.inputString[0];
                if (c >= '0' && c <= '9')
                {
                    // For example, '7' parses to 7 and is appended just like a button press.
                    int digit = int.Parse(c.ToString());
                    OnNumButtonClick(digit);
                }
            }
        }
    }
}
