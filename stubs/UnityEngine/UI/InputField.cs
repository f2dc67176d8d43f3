// Stand-in for Unity's UI InputField (engine stand-in; see README).
// Text comes in through Append (the game and the on-screen keyboard call it) and the text property. The stand-in's Input
// has keys but no typed characters, so while focused the field itself reads only Backspace, Return (submit or new line),
// Escape and the Left/Right arrows, when the event system sends it OnUpdateSelected.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class InputField : Selectable, IUpdateSelectedHandler, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineNewline }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public partial class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] InputType m_InputType = InputType.Standard;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        protected int m_CaretPosition;
        protected int m_CaretSelectPosition;
        protected int m_DrawStart;
        protected int m_DrawEnd;
        bool m_AllowInput;
        bool m_ShouldActivateNextUpdate;
        TextGenerator m_InputTextCache;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public OnValidateInput onValidateInput { get; set; }
        public bool readOnly { get; set; }
        public char asteriskChar { get; set; } = '*';
        public bool shouldActivateOnSelect { get; set; } = true;
        public bool onFocusSelectAll { get; set; } = true;
        public bool isFocused { get { return m_AllowInput; } }
        public bool wasCanceled { get; private set; }

        public string text { get { return m_Text; } set { SetText(value); } }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit)
                {
                    SetText(m_Text);
                }
            }
        }

        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; EnforceContentType(); } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; SetToCustomIfContentTypeIsNot(ContentType.Standard, ContentType.Autocorrected); } }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; SetToCustom(); } }

        // The caret is the focus end of the selection; the anchor is its other end.
        public int caretPosition { get { return m_CaretSelectPosition; } set { selectionAnchorPosition = value; selectionFocusPosition = value; } }
        public int selectionAnchorPosition { get { return m_CaretPosition; } set { caretPositionInternal = value; } }
        public int selectionFocusPosition { get { return m_CaretSelectPosition; } set { caretSelectPositionInternal = value; } }
        protected int caretPositionInternal { get { return m_CaretPosition; } set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        protected int caretSelectPositionInternal { get { return m_CaretSelectPosition; } set { m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        protected TextGenerator cachedInputTextGenerator { get { return m_InputTextCache ?? (m_InputTextCache = new TextGenerator()); } }

        void SetText(string value)
        {
            // Unlike Unity, this setter never strips new lines or tabs from a single-line field
            // and ignores onValidateInput, filtering only through characterValidation; Unity
            // removes them for a single-line field and runs onValidateInput first when it is set.
            value = value ?? "";
            if (m_CharacterValidation != CharacterValidation.None)
            {
                string valid = "";
                foreach (char c in value)
                {
                    char v = Validate(valid, valid.Length, c);
                    if (v != 0)
                    {
                        valid += v;
                    }
                }
                value = valid;
            }
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
            {
                value = value.Substring(0, m_CharacterLimit);
            }
            if (m_Text == value)
            {
                return;
            }
            m_Text = value;
            m_CaretPosition = Mathf.Clamp(m_CaretPosition, 0, m_Text.Length);
            m_CaretSelectPosition = Mathf.Clamp(m_CaretSelectPosition, 0, m_Text.Length);
            m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        void EnforceContentType()
        {
            switch (m_ContentType)
            {
                case ContentType.Standard: Set(InputType.Standard, CharacterValidation.None, null); break;
                case ContentType.Autocorrected: Set(InputType.AutoCorrect, CharacterValidation.None, null); break;
                case ContentType.IntegerNumber: Set(InputType.Standard, CharacterValidation.Integer, LineType.SingleLine); break;
                case ContentType.DecimalNumber: Set(InputType.Standard, CharacterValidation.Decimal, LineType.SingleLine); break;
                case ContentType.Alphanumeric: Set(InputType.Standard, CharacterValidation.Alphanumeric, LineType.SingleLine); break;
                case ContentType.Name: Set(InputType.Standard, CharacterValidation.Name, LineType.SingleLine); break;
                case ContentType.EmailAddress: Set(InputType.Standard, CharacterValidation.EmailAddress, LineType.SingleLine); break;
                case ContentType.Password: Set(InputType.Password, CharacterValidation.None, LineType.SingleLine); break;
                case ContentType.Pin: Set(InputType.Password, CharacterValidation.Integer, LineType.SingleLine); break;
            }
            UpdateLabel();
        }

        void Set(InputType input, CharacterValidation validation, LineType? line)
        {
            m_InputType = input;
            m_CharacterValidation = validation;
            if (line.HasValue)
            {
                m_LineType = line.Value;
            }
        }

        void SetToCustomIfContentTypeIsNot(params ContentType[] allowed)
        {
            if (!allowed.Contains(m_ContentType))
            {
                m_ContentType = ContentType.Custom;
            }
        }

        void SetToCustom()
        {
            m_ContentType = ContentType.Custom;
            UpdateLabel();
        }

        bool IsPassword { get { return m_InputType == InputType.Password || m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_Text = m_Text ?? string.Empty;
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            m_ShouldActivateNextUpdate = false;
            DeactivateInputField();
            base.OnDisable();
        }

        // Focus comes on the next LateUpdate, as in Unity.
        public void ActivateInputField()
        {
            if (m_TextComponent == null || !IsActive() || !IsInteractable())
            {
                return;
            }
            if (!isFocused)
            {
                m_ShouldActivateNextUpdate = true;
            }
        }

        void ActivateInputFieldInternal()
        {
            if (EventSystem.current == null)
            {
                return;
            }
            if (EventSystem.current.currentSelectedGameObject != gameObject)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
            m_AllowInput = true;
            wasCanceled = false;
            if (onFocusSelectAll)
            {
                caretPositionInternal = m_Text.Length;
                caretSelectPositionInternal = 0;
            }
            UpdateLabel();
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput)
            {
                return;
            }
            m_AllowInput = false;
            UpdateLabel();
        }

        protected virtual void LateUpdate()
        {
            if (m_ShouldActivateNextUpdate)
            {
                m_ShouldActivateNextUpdate = false;
                if (!isFocused)
                {
                    ActivateInputFieldInternal();
                }
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            if (shouldActivateOnSelect)
            {
                ActivateInputField();
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            bool hadFocus = m_AllowInput;
            base.OnPointerDown(eventData);
            if (hadFocus && m_TextComponent != null
                && RectTransformUtility.ScreenPointToLocalPointInRectangle(m_TextComponent.rectTransform, eventData.position, eventData.pressEventCamera, out Vector2 local))
            {
                caretSelectPositionInternal = caretPositionInternal = GetCharacterIndexFromPosition(local) + m_DrawStart;
            }
            UpdateLabel();
            eventData.Use();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                ActivateInputField();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (IsActive() && IsInteractable() && !isFocused)
            {
                m_ShouldActivateNextUpdate = true;
            }
        }

        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (!isFocused)
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                Backspace();
            }
            else if (Input.GetKeyDown(KeyCode.Return))
            {
                if (m_LineType == LineType.MultiLineNewline)
                {
                    Append('\n');
                }
                else
                {
                    // Return on a single-line field only drops focus here; the stub has no
                    // onEndEdit or onSubmit event, where Unity raises onEndEdit when the field is
                    // deactivated.
                    DeactivateInputField();
                }
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape only records the cancel and drops focus; unlike Unity, which by default
                // puts back the text the field held when it gained focus, this stub keeps the
                // edited text.
                wasCanceled = true;
                DeactivateInputField();
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                caretSelectPositionInternal = caretPositionInternal = (HasSelection ? Math.Min(m_CaretPosition, m_CaretSelectPosition) : m_CaretSelectPosition - 1);
                UpdateLabel();
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                caretSelectPositionInternal = caretPositionInternal = (HasSelection ? Math.Max(m_CaretPosition, m_CaretSelectPosition) : m_CaretSelectPosition + 1);
                UpdateLabel();
            }
            eventData.Use();
        }

        bool HasSelection { get { return m_CaretPosition != m_CaretSelectPosition; } }

        void DeleteSelection()
        {
            if (!HasSelection)
            {
                return;
            }
            int start = Math.Min(m_CaretPosition, m_CaretSelectPosition);
            int end = Math.Max(m_CaretPosition, m_CaretSelectPosition);
            m_Text = m_Text.Remove(start, end - start);
            m_CaretPosition = m_CaretSelectPosition = start;
        }

        void Backspace()
        {
            if (readOnly)
            {
                return;
            }
            if (HasSelection)
            {
                DeleteSelection();
            }
            else if (m_CaretSelectPosition > 0)
            {
                m_Text = m_Text.Remove(m_CaretSelectPosition - 1, 1);
                m_CaretPosition = m_CaretSelectPosition = m_CaretSelectPosition - 1;
            }
            else
            {
                return;
            }
            SendOnValueChangedAndUpdateLabel();
        }

        // Validates the character (onValidateInput first, else characterValidation) and inserts it at the caret, over a selection.
        protected virtual void Append(char input)
        {
            if (readOnly || input == 0)
            {
                return;
            }
            if (onValidateInput != null)
            {
                input = onValidateInput(m_Text, m_CaretSelectPosition, input);
            }
            else if (m_CharacterValidation != CharacterValidation.None)
            {
                input = Validate(m_Text, m_CaretSelectPosition, input);
            }
            if (input == 0)
            {
                return;
            }
            if (input == '\n' && m_LineType == LineType.SingleLine)
            {
                return;
            }
            DeleteSelection();
            if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit)
            {
                UpdateLabel();
                return;
            }
            m_Text = m_Text.Insert(m_CaretSelectPosition, input.ToString());
            m_CaretPosition = m_CaretSelectPosition = m_CaretSelectPosition + 1;
            SendOnValueChangedAndUpdateLabel();
        }

        protected char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                    return char.IsDigit(ch) || (ch == '-' && pos == 0 && !text.Contains("-")) ? ch : '\0';
                case CharacterValidation.Decimal:
                    return char.IsDigit(ch) || (ch == '-' && pos == 0 && !text.Contains("-")) || ((ch == '.' || ch == ',') && !text.Contains(".") && !text.Contains(",")) ? ch : '\0';
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(ch) ? ch : '\0';
                case CharacterValidation.Name:
                    if (char.IsLetter(ch))
                    {
                        return pos == 0 || text[pos - 1] == ' ' ? char.ToUpper(ch) : ch;
                    }
                    return (ch == ' ' || ch == '\'') && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'' ? ch : '\0';
                case CharacterValidation.EmailAddress:
                    return char.IsLetterOrDigit(ch) || "!#$%&'*+-/=?^_`{|}~.".IndexOf(ch) >= 0 || (ch == '@' && !text.Contains("@")) ? ch : '\0';
                default:
                    return ch;
            }
        }

        void SendOnValueChangedAndUpdateLabel()
        {
            m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        public void MoveTextEnd(bool shift) { MoveTo(m_Text.Length, shift); }

        void MoveTo(int position, bool shift)
        {
            if (shift)
            {
                caretSelectPositionInternal = position;
            }
            else
            {
                caretPositionInternal = caretSelectPositionInternal = position;
            }
            UpdateLabel();
        }

        public void ForceLabelUpdate() { UpdateLabel(); }

        // Shows the text (asterisks for a password) on the text component.
        protected void UpdateLabel()
        {
            if (m_TextComponent == null)
            {
                return;
            }
            string shown = IsPassword ? new string(asteriskChar, m_Text.Length) : m_Text;
            m_TextComponent.text = shown;
            // This stub never scrolls: the draw range always spans the whole shown text, so the
            // m_DrawStart added to a clicked index in OnPointerDown is always zero. Unity moves
            // this range to keep the caret in view and also updates the placeholder, which this
            // stub does not.
            m_DrawStart = 0;
            m_DrawEnd = shown.Length;
        }

        // The index of the character nearest a point in the text component's local space (the fixed text measure).
        protected int GetCharacterIndexFromPosition(Vector2 pos)
        {
            if (m_TextComponent == null)
            {
                return 0;
            }
            TextGenerator gen = cachedInputTextGenerator;
            gen.Populate(m_TextComponent.text, m_TextComponent.GetGenerationSettings(m_TextComponent.rectTransform.rect.size));
            if (gen.lineCount == 0)
            {
                return 0;
            }
            Vector2 p = pos * m_TextComponent.pixelsPerUnit;
            int line = 0;
            for (int i = 0; i < gen.lineCount; i++)
            {
                if (p.y <= gen.lines[i].topY)
                {
                    line = i;
                }
            }
            int start = gen.lines[line].startCharIdx;
            int end = line + 1 < gen.lineCount ? gen.lines[line + 1].startCharIdx - 1 : gen.characterCount;
            for (int i = start; i < end; i++)
            {
                UICharInfo ch = gen.characters[i];
                if (p.x < ch.cursorPos.x + ch.charWidth / 2f)
                {
                    return i;
                }
            }
            return end;
        }
    }
}
