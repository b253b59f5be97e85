/*
 * Holds the built-in training definitions as encoded strings and turns each one into an RxTraining
 * when the schema is constructed. The resulting list is exposed through Schema in the same order
 * as the strings.
 */
using System.Collections.Generic;
using UnityEngine;


public class RxTrainingSchema
{
	/// <summary>
	/// One entry per training, in the format RxTraining parses. The ids are unique but not
	/// contiguous. Names such as "TRAINING 1" repeat across categories, so only the id, or the sc
	/// and cat values, tell entries apart. Every wuid here is empty.
	/// </summary>
	public static string[] mList = 
	{
		"id=1;sc=CUTBACK;cat=CB;opp=n;pcnt=2;name=TRAINING 1;wuid=;ex1=230;pf1=2 v 2;ex2=233;pf2=4 v 4;",
		"id=2;sc=CUTBACK;cat=CB;opp=n;pcnt=2;name=TRAINING 2;wuid=;ex1=235;pf1=2 v 2;ex2=232;pf2=4 v 4;",
		"id=3;sc=CUTBACK;cat=CB;opp=n;pcnt=2;name=TRAINING 3;wuid=;ex1=228;pf1=4 v 4;ex2=234;pf2=4 v 4;",
		"id=4;sc=CUTBACK;cat=CB;opp=n;pcnt=3;name=TRAINING 1;wuid=;ex1=238;pf1=3 v 3;ex2=236;pf2=4 v 4;",
		"id=5;sc=CUTBACK;cat=CB;opp=n;pcnt=4;name=TRAINING 1;wuid=;ex1=241;pf1=4 v 4;ex2=242;pf2=4 v 4;",
		"id=6;sc=CUTBACK WITH OPPONENT;cat=CB;opp=y;pcnt=1003;name=TRAINING 1;wuid=;ex1=245;pf1=3 v 3;ex2=252;pf2=4 v 4;",
		

		"id=8;sc=TURN AWAY;cat=TA;opp=n;pcnt=2;name=TRAINING 1;wuid=;ex1=231;pf1=2 v 2;ex2=229;pf2=4 v 4;",
		"id=9;sc=TURN AWAY;cat=TA;opp=n;pcnt=3;name=TRAINING 1;wuid=;ex1=216;pf1=3 v 3;ex2=239;pf2=4 v 4;",
		"id=10;sc=TURN AWAY;cat=TA;opp=n;pcnt=1003;name=TRAINING 1;wuid=;ex1=240;pf1=4 v 4;ex2=244;pf2=4 v 4;",
		
		"id=12;sc=TURN AWAY WITH OPPONENT;cat=TA;opp=y;pcnt=3;name=TRAINING 1;wuid=;ex1=247;pf1=3 v 3;ex2=249;pf2=4 v 4;",
		"id=13;sc=TURN AWAY WITH OPPONENT;cat=TA;opp=y;pcnt=3;name=TRAINING 2;wuid=;ex1=246;pf1=3 v 3;ex2=250;pf2=4 v 4;",
		"id=14;sc=TURN AWAY WITH OPPONENT;cat=TA;opp=y;pcnt=4;name=TRAINING 1;wuid=;ex1=243;pf1=4 v 4;ex2=253;pf2=4 v 4;",
		"id=15;sc=TURN AWAY WITH OPPONENT;cat=TA;opp=y;pcnt=4;name=TRAINING 2;wuid=;ex1=254;pf1=4 v 4;ex2=255;pf2=4 v 4;",
		"id=16;sc=TURN AWAY WITH OPPONENT;cat=TA;opp=y;pcnt=1003;name=TRAINING 1;wuid=;ex1=248;pf1=3 v 3;ex2=251;pf2=4 v 4;",
		
		
		"id=18;sc=KICKING TECHNIQUE - PASSING;cat=P;opp=n;pcnt=3;name=TRAINING 1;wuid=;ex1=214;pf1=3 v 3;ex2=237;pf2=4 v 4;",
		"id=19;sc=KICKING TECHNIQUE - PASSING;cat=P;opp=n;pcnt=3;name=TRAINING 2;wuid=;ex1=215;pf1=3 v 3;ex2=217;pf2=4 v 4;",
		"id=20;sc=KICKING TECHNIQUE - PASSING;cat=P;opp=n;pcnt=4;name=TRAINING 1;wuid=;ex1=219;pf1=4 v 4;ex2=220;pf2=4 v 4;",
		
		"id=21;sc=KICKING TECHNIQUE - PASSING AND 1/2 COMBINATION;cat=PET;opp=n;pcnt=4;name=TRAINING 1;wuid=;ex1=221;pf1=4 v 4;ex2=222;pf2=4 v 4;",
		"id=22;sc=KICKING TECHNIQUE - PASSING AND 1/2 COMBINATION;cat=PET;opp=n;pcnt=1003;name=TRAINING 1;wuid=;ex1=218;pf1=3 v 3;ex2=223;pf2=4 v 4;",
		
		"id=24;sc=SKILLS TO BEAT AN OPPONENT;cat=SBO;opp=y;pcnt=3;name=TRAINING 1;wuid=;ex1=224;pf1=3 v 3;ex2=225;pf2=4 v 4;",
		"id=25;sc=SKILLS TO BEAT AN OPPONENT;cat=SBO;opp=y;pcnt=4;name=TRAINING 1;wuid=;ex1=227;pf1=4 v 4;ex2=226;pf2=4 v 4;",
		
		"id=26;sc=SKILLS TO BEAT AN OPPONENT WITH OPPONENT IN THE BACK;cat=SOB;opp=y;pcnt=1003;name=TRAINING 1;wuid=;ex1=212;pf1=3 v 3;ex2=213;pf2=4 v 4;",
		
		          };
	protected List<RxTraining> mTrainingList;

	/// <summary>
	/// Returns the live list rather than a copy, so a caller that changes it changes what every
	/// other reader sees.
	/// </summary>
	public List<RxTraining> Schema{
		get{ return mTrainingList; }
	}

	public RxTrainingSchema()
	{
		Create();
	}
	
	/// <summary>
	/// Each call discards the previous list and rebuilds it from mList as it stands at that moment.
	/// The new RxTraining objects start with their cached moves empty.
	/// </summary>
	public void Create()
	{
		mTrainingList = new List<RxTraining>();
		if( mTrainingList == null )
		{
			Debug.LogError( "Out of Memory, cannot create training table" );
			return;
		}
		
		// Entries stay in array order, so index i of Schema corresponds to mList[i].
		for( int i = 0; i < mList.Length; i++ )
			mTrainingList.Add( new RxTraining( mList[i]));
	}
}
