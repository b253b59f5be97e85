/*
 * Turns one semicolon-separated key=value line into a training description. The constructor parses
 * every field once, and read-only properties expose the results. The two exercise moves are
 * fetched from the application database only when first asked for, and are then kept. Both the
 * category checks and the display category name work on the upper-cased list split from the "cat"
 * value.
 */
using System.Collections;
using UnityEngine;
using P31RestKit;


public class RxTraining
{
	private Hashtable mVariables;
	protected int mId = 0;
	protected int mPlayerCount = 0;
	public int mExercise1Id = 0;
	public int mExercise2Id = 0;
	protected bool mHasOpponent = false;
	protected string mCatName = null;			//a shortened version of the training name, need for menu content handling
	protected string mCatStr = null;			//a string with kommatas with all process categories
	protected string mName = null;				//name of the training like "training 1"
	protected string mWU = null;				//id of the warm up program like "WU_VIDEO_ETM_01"
	protected string mPlayForm1 = null;			//playing form before etxercise 1 like "2 v 2"	
	protected string mPlayForm2 = null;			//playing form after exercise 1 and before exercise 2 like "2 v 3"

	private RxMoveInfo mExercise1Move;
	private RxMoveInfo mExercise2Move;
	/// <summary>
	/// Upper-cased pieces of mCatStr, split on commas. An empty "cat" value still yields a single
	/// empty-string entry.
	/// </summary>
	private string[] mCatList;

	public RxTraining( string pStr )
	{
		mVariables = RxConversion.StringToParams( pStr, ';', '=' );
		mId = RxConversion.ExtractIntParam( mVariables, "id", 0 );
		mCatName = RxConversion.ExtractStringParam( mVariables, "sc", string.Empty );
		mCatStr = RxConversion.ExtractStringParam( mVariables, "cat", string.Empty );
		mCatList = mCatStr.ToUpper().Split( ',' );
		
		mPlayerCount = RxConversion.ExtractIntParam( mVariables, "pcnt", 0 );
		// Only an "opp" value of "y", in any case, sets this. A missing key falls back to "x" and
		// so gives false.
		mHasOpponent = string.Compare( RxConversion.ExtractStringParam( mVariables, "opp", "x" ), "y", true ) == 0;

		mName = RxConversion.ExtractStringParam( mVariables, "name", string.Empty );
		
		mWU = RxConversion.ExtractStringParam( mVariables, "wuid", string.Empty );
		
		mExercise1Id = RxConversion.ExtractIntParam( mVariables, "ex1", 0 );
		mPlayForm1 = RxConversion.ExtractStringParam( mVariables, "pf1", "2 v 2" );
		
		mExercise2Id = RxConversion.ExtractIntParam( mVariables, "ex2", 0 );
		mPlayForm2 = RxConversion.ExtractStringParam( mVariables, "pf2", "4 v 4" );

	}
	public string Name{
		get{ 
			return mName;
		}
	}
	
	public string ExerciseCategoriesStr{
		get{
			return mCatStr;
		}
	}
	
	public bool HasOpponent{
		get{
			return mHasOpponent;
		}
	}
	public int PlayerCount{
		get{
			return mPlayerCount;
		}
	}
	
	public RxMoveInfo Exercise1Move{
		get{
			// Looked up by id on first read and cached. If GetMove returns null, the lookup is
			// repeated on every read.
			if( mExercise1Move == null ){
				mExercise1Move = RxApplication.mThis.mDatabase.GetMove( mExercise1Id );
			}
			return mExercise1Move;
		}
		
	}
	
	public RxMoveInfo Exercise2Move{
		get{
			if( mExercise2Move == null ){
				mExercise2Move = RxApplication.mThis.mDatabase.GetMove( mExercise2Id );
			}
			return mExercise2Move;
		}
	}

	public int Exercise1MoveId{
		get{
			return mExercise1Id;
		}
	}
	
	public int Exercise2MoveId{
		get{
			return mExercise2Id;
		}
	}

		public string PlayForm1Str{
		get{
			return mPlayForm1;
		}
	}
	
	public string PlayForm2Str{
		get{
			return mPlayForm2;
		}
	}


	/// <summary>
	/// Upper-casing the argument lets it match the upper-cased list, so "cb" finds "CB". Only whole
	/// entries match, never substrings.
	/// </summary>
	public bool ContainsCategory( string pStr )
	{
		pStr = pStr.ToUpper();
		foreach( string s in mCatList )
		{
			if( s == pStr )
				return true;
		}
			
		return false;
	}
	
	public string CategoryName{
		get{
						
			    // The first entry, in list order, that the switch knows decides the name. Unknown
			    // entries are skipped, and an empty string is returned if none match.
			    foreach( string s in mCatList )
				{
					switch( s )
					{
					case "ET": case "SBO": case "SOB": case "TA": case "CB":
						return RxTranslations.Get( "name", s);
					// KT pairs with P or PET and is always written first. For cat=P,KT, the P case
					// below finds KT and returns the translated "KT/P".
					case "KT": 
						foreach( string s2 in mCatList )
						{
							switch( s2 )
							{
							case "PET": case "P":
								return RxTranslations.Get( "name", s ) + "/" + RxTranslations.Get("name", s2);
							}
						}
						return RxTranslations.Get( "name", s );
					case "PET": case "P":
						foreach( string s2 in mCatList )
						{
							switch( s2 )
							{
							case "KT":
								return RxTranslations.Get( "name", s2 ) + "/" + RxTranslations.Get("name", s);
							}
						}
						return RxTranslations.Get( "name", s );
					}
				}
				return string.Empty;
		}
	}
	
}
