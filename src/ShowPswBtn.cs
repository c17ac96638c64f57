/*
 * Toggles a parent InputField between plain and masked text when this button is clicked, firing a
 * matching Animator trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowPswBtn : MonoBehaviour
{
    private Button thisBtn;
    private InputField passwordInputField;
    private Animator thisAnim;

    // Start is called before the first frame update
    void Awake()
    {
        thisAnim = GetComponent<Animator>();
        thisBtn = GetComponent<Button>();
        passwordInputField = GetComponentInParent<InputField>();

        // Wired in Awake, so each click calls AlternatePsw once.
        thisBtn.onClick.AddListener(AlternatePsw);
    }

    public void AlternatePsw()
    {
        if (passwordInputField.contentType == InputField.ContentType.Standard)
        {
            passwordInputField.contentType = InputField.ContentType.Password;
            thisAnim.SetTrigger("Close");
        }
        else
        {
            thisAnim.SetTrigger("Open");
            passwordInputField.contentType = InputField.ContentType.Standard;
        }

        // Without this, the shown text keeps its old masking until the field's contents change.
        passwordInputField.ForceLabelUpdate();
    }
}
