/*
 * On Start, reads a text log, counts the lines that contain each of four request markers, and
 * writes the four labelled totals to a report file.
 */
using UnityEngine;

public class SplitNRelatorio : MonoBehaviour
{
    string pathToFile="C:/Users/Mellanix/Documents/logZalbeTor.txt";
    string saveFile="C:/Users/Mellanix/Documents/Aqui/relatoriozalbetor.txt";
    void Start()
    {
        string text = System.IO.File.ReadAllText(pathToFile);
        // Splitting on '\n' leaves any '\r' at the end of each line, which does not affect the
        // Contains checks.
        string[] lines = text.Split('\n');
        int logins=0,aulas=0,materiais=0,conteudo=0;
        foreach(string txt in lines)
        {
            if(txt.Contains("authUser"))
            {
                logins++;
            }
            // The checks are independent, so a line containing classes/insertmaterial also matches
            // classes/insert and is counted in both aulas and materiais.
            if(txt.Contains("classes/insert"))
            {
                aulas++;
            }
            if(txt.Contains("classes/insertmaterial"))
            {
                materiais++;
            }
            if(txt.Contains("classescontent/insert"))
            {
                conteudo++;
            }
        }
        System.IO.File.WriteAllText(saveFile,"Logins: "+logins+"\nCadastro de aulas: "+aulas+"\nCadastro de materiais de aula: "+materiais+"\nConteudo de aulas: "+conteudo);
    }
    void Update()
    {
        
    }
}
