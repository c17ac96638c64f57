/*
 * Shows a quiz when the flier hits a box and reports the result to Flappy_Spawner. ShowQuestion
 * freezes time, draws a random question from a working copy of the list and puts the right answer
 * on either button at random. AnswerThis compares the clicked button's text with the stored right
 * answer, hides the panel and ramps time back up over two real seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Flappy_Questions : MonoBehaviour
{
    [System.Serializable]
   public class Question
   {
       public string enunciado;
       public string rightOne;
       public string wrongOne;
   }
    public List<Question> questions;
    List<Question> questionsLeft;
    public Text txtEnunciado,txtBtn01,txtBtn02;
    public GameObject objQuestion;

    string expectedAnswer;
    public static Flappy_Questions instance;

    void Awake()
    {
        instance = this;
        questionsLeft = new List<Question>();
        SetQuestionList();
    }
    public void SetQuestionList()
    {
        questionsLeft.Clear();
        // Draws come from this copy, so removing drawn questions never changes the inspector list.
        questionsLeft.AddRange(questions);
    }
    public void ShowQuestion()
    {
        Time.timeScale=0;
        int randomIndex = Random.Range(0,questionsLeft.Count);
        objQuestion.SetActive(true);
        // A coin flip decides which button gets the right answer, so its position cannot be
        // learned.
        if(Random.Range(0,2) == 0)
        {
            txtBtn01.text=questionsLeft[randomIndex].rightOne;
            txtBtn02.text=questionsLeft[randomIndex].wrongOne;
        }
        else
        {
            txtBtn01.text=questionsLeft[randomIndex].wrongOne;
            txtBtn02.text=questionsLeft[randomIndex].rightOne;
        }
        txtEnunciado.text= questionsLeft[randomIndex].enunciado;
        expectedAnswer=questionsLeft[randomIndex].rightOne;
        questionsLeft.RemoveAt(randomIndex);
        // The deck is refilled when one or fewer questions remain. With 4 questions, after the
        // third draw one is left, all 4 are added back, and that last question can then come up
        // twice.
        if(questionsLeft.Count <= 1){
            questionsLeft.AddRange(questions);
        }
    }
    public void AnswerThis(Text txt)
    {
        // acertar ou errar
        if(expectedAnswer==txt.text)
        {
            Flappy_Spawner.instance.AnswerQuestion(true);
        }
        else{
            Flappy_Spawner.instance.AnswerQuestion(false);
        }
        objQuestion.SetActive(false);
       StartCoroutine(ResetTimeScale());
    }
    IEnumerator ResetTimeScale()
    {
        float time=0;
        // The scale rises linearly with real time: after 1 second it is 0.5, and after 2 seconds
        // it is 1. Unscaled delta is required because scaled delta is 0 while time is frozen.
        while(time < 2)
        {
            time+=Time.unscaledDeltaTime;
            Time.timeScale=time/2;
            yield return new WaitForEndOfFrame();
        }
         Time.timeScale=1;
    }
}
