/*
 * Singleton that shows a short note with optional background for one second, one note at a time.
 */
using System.Collections;
using UnityEngine;

public class NotesManager : Singleton<NotesManager> {

    [SerializeField] SpriteText textNote;
    [SerializeField] SpriteRenderer spriteRenderer;

    public void SetText(string text, bool backGround = true)
    {
        // Stopping the running coroutine lets a new note replace the old one and restart its
        // one-second timer.
        StopAllCoroutines();
        if(spriteRenderer != null) {
            spriteRenderer.enabled = backGround;
        }
        StartCoroutine(SetTextDelay(text));
    }

    IEnumerator SetTextDelay(string text)
    {
        textNote.text = text;
        yield return new WaitForEndOfFrame();
        textNote.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        textNote.gameObject.SetActive(false);
    }
}
