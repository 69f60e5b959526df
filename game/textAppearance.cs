/*
 * Types text into a TextMesh word by word, briefly showing a wrong version of each word first.
 * Awake splits linesOfText into one word list with a "nnn" marker after each line, builds a typo
 * for every word, and builds a schedule of reveal times. FixedUpdate walks that schedule against
 * currentTime, adding the typo just before a word's time and replacing it with the word when that
 * time arrives. Once textDuration passes with killsSelf set, random chunks are trimmed each step
 * until the object destroys itself.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class textAppearance : MonoBehaviour {
	public string[] linesOfText;

	public float triggerDelay;

	public int textDuration;

	public bool awake;

	public bool killsSelf;

	public bool deleteFromTop;

	private int speedOfType;

	private float oneCharDuration;

	private float punctuationPause;

	private bool finished;

	private Array lineWords;

	private Array scriptLine;

	private Array scriptTypos;

	private Array scriptTime;

	private float startTime;

	private float currentTime;

	private int currentWord;

	private bool typoDone;

	private Array typeErrors;

	public TextMesh TM;

	public textAppearance()
	{
		this.linesOfText = new string[1];
		this.textDuration = 8;
		this.awake = true;
		this.killsSelf = true;
		this.deleteFromTop = true;
		this.speedOfType = 1;
		this.oneCharDuration = 0.03f;
		this.punctuationPause = 0.5f;
		this.lineWords = new Array();
		this.scriptLine = new Array();
		this.scriptTypos = new Array();
		this.scriptTime = new Array();
		// Fragments inserted at random into words to form the typos.
		this.typeErrors = new Array("a", "q", "/", "v", "p", "n", "g", "t", "cv", "Qw", "1", "54", "3", "n9", "kpp", "2");
	}

	public virtual void Awake()
	{
		((TextMesh)this.GetComponent(typeof(TextMesh))).text = String.Empty;
		// Starting the clock below zero pushes every reveal back by triggerDelay.
		this.currentTime -= this.triggerDelay;
		for (int i = 0; i < this.linesOfText.Length; i++)
		{
			// Splits on single spaces, so a double space gives an empty word, which the length
			// check below leaves unchanged.
			this.lineWords = (Array)this.linesOfText[i].Split(new char[]{" "[0]});
			// "nnn" marks the end of a source line and prints as a line break, so a literal word
			// "nnn" in the text would also become a break.
			this.lineWords.Push("nnn");
			for (int j = 0; j < this.lineWords.length; j++) this.scriptLine.Push(this.lineWords[j]);
		}
		for (int i = 0; i < this.scriptLine.length; i++)
			if (RuntimeServices.EqualityOperator(this.scriptLine[i], "nnn")) this.scriptTypos.Push("nnn");
			else
			{
				string word = (string)this.scriptLine[i];
				if (word.Length > 0)
				{
					// One random character is removed and one random typo string is inserted.
					word = word.Remove(UnityEngine.Random.Range(0, word.Length), 1);
					int typoIndex = UnityEngine.Random.Range(0, word.Length - 1);
					word = word.Insert(typoIndex, (string)this.typeErrors[UnityEngine.Random.Range(0, this.typeErrors.length)]);
				}
				this.scriptTypos.Push(word);
			}
		this.scriptTime.Push(0);
		// Each time is the previous time plus the previous word's typing time and any punctuation
		// pause, and later checks override earlier ones. With punctuationPause 0.5 and
		// oneCharDuration 0.03, the word after "Hello," comes 0.25 + 6 × 0.03 = 0.43 s later.
		for (int i = 1; i < this.scriptLine.length; i++)
		{
			float extraTime = 0;
			string word = (string)this.scriptLine[i - 1];
			int index = word.IndexOf(".");
			if ((index > 0)) extraTime = 1;
			index = word.IndexOf("...");
			if ((index > 0)) extraTime = 2;
			index = word.IndexOf("?");
			if ((index > 0)) extraTime = 1;
			index = word.IndexOf("!");
			if ((index > 0)) extraTime = 1;
			index = word.IndexOf(",");
			if ((index > 0)) extraTime = 0.5f;
			word = (string)this.scriptLine[i];
			float lastTime = RuntimeServices.UnboxSingle(this.scriptTime[i - 1]);
			// A line marker's time adds only the previous word's pause, not its typing time.
			if (word == "nnn") this.scriptTime.Push(lastTime + extraTime * this.punctuationPause);
			else
			{
				word = (string)this.scriptLine[i - 1];
				this.scriptTime.Push(lastTime + extraTime * this.punctuationPause + word.Length * this.speedOfType * this.oneCharDuration);
			}
		}
		this.TM = (TextMesh)this.GetComponent(typeof(TextMesh));
	}

	public virtual void FixedUpdate()
	{
		if (this.awake)
		{
			this.currentTime += Time.deltaTime;
			if (!this.finished)
			{
				float nextTime = RuntimeServices.UnboxSingle(this.scriptTime[this.currentWord]);
				// The typo is added one character's duration before the word's time, and typoDone
				// stops it being added again on later steps.
				if ((!(nextTime >= this.currentTime + this.oneCharDuration) && !this.typoDone))
				{
					if (RuntimeServices.EqualityOperator(this.scriptLine[this.currentWord], "nnn")) { }
					else this.TM.text = this.TM.text + (this.scriptTypos[this.currentWord] as string);
					this.typoDone = true;
				}
				// When the word's time arrives, the typo is cut from the end by its own length and
				// the correct word plus a space is added.
				if ((!(nextTime >= this.currentTime)))
				{
					if (RuntimeServices.EqualityOperator(this.scriptLine[this.currentWord], "nnn")) this.TM.text = this.TM.text + "\n";
					else
					{
						string word = (string)this.scriptTypos[this.currentWord];
						// The typo is removed by its length from the end; removal after
						// textDuration may have left less text than that, and then all of it goes.
						this.TM.text = this.TM.text.Remove(Math.Max(0, this.TM.text.Length - word.Length));
						this.TM.text = this.TM.text + RuntimeServices.op_Addition(this.scriptLine[this.currentWord], " ");
					}
					if (this.currentWord < this.scriptLine.length - 1)
					{
						this.currentWord++;
						this.typoDone = false;
					}
					else this.finished = true;
				}
			}
			if ((this.killsSelf && !(this.currentTime <= this.textDuration)))
			{
				// Each step removes between 0 and 6 characters, since an int Random.Range excludes
				// 7. Once that count is not below the remaining length, the object is destroyed.
				int chars_to_remove_at_random = UnityEngine.Random.Range(0, 7);
				if (chars_to_remove_at_random < this.TM.text.Length) if (this.deleteFromTop) this.TM.text = this.TM.text.Remove(0, chars_to_remove_at_random);
				else this.TM.text = this.TM.text.Remove(this.TM.text.Length - chars_to_remove_at_random, chars_to_remove_at_random); else UnityEngine.Object.Destroy(this.gameObject);
			}
		}
	}

	public virtual void killText()
	{
		this.killsSelf = true;
	}

	public virtual void spawnText()
	{
		this.awake = true;
	}

	public virtual void Main()
	{
	}
}
