/*
 * Weighted character limit for the InputField on the same object: a character counts 1 when in 0
 * to 255 or when it is '。', and 2 otherwise.
 */
namespace RaiderHeroes.App.Scripts
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(InputField))]
    public class InputFieldLimit : MonoBehaviour
    {
        [SerializeField]
        private int _charLimit;
        private InputField _inputField;

        private void Awake()
        {
            this._inputField = base.GetComponent<InputField>();
        }

        private char OnValidateInput(string text, int charIndex, char addedChar)
        {
            // The current text adds its plain length. With limit 10 and 9 characters typed, 'a' is
            // accepted, and a CJK character is refused by returning '\0'.
            if (this.GetCount(addedChar) + this._inputField.text.Length <= this._charLimit)
            {
                return addedChar;
            }
            return '\0';
        }

        private int GetCount(char c)
        {
            if (((c >= '\0') && (c <= '\x00ff')) || (c == '。'))
            {
                return 1;
            }
            return 2;
        }
    }
}
