/*
 * Holds one mutable record of character and game-session values as public fields, with no methods,
 * constructors or checks, so every rule about ranges, order and valid combinations lives in the
 * code that reads and writes them.
 */
namespace dragonflame
{
	/// <summary>
	/// As a class rather than a struct, an instance is passed by reference, so every holder of the
	/// same object sees each change at once; with no access modifier it is internal to its
	/// assembly.
	/// </summary>
	class Character
	{
		/// <summary>
		/// Fields without an initializer start at zero, so a new instance has every number at 0
		/// until a caller sets it.
		/// </summary>
		public float x;
		public float y;
		public float ox;
		public float oy;
		public int cx;
		public int cy;
		public int state;
		public int stock;
		public int level1;
		public int level2;
		public int kind;
		public int count;
		public int mhp;
		public int hp;
		public int ap;
		public int dp;
		public int gold;
		public int skill1;
		public int skill2;
		public int skill3;
		public int skill4;
		public int skill5;
		public int skill6;
		public int skill7;
		public int skill8;
		public int dir;
		public int attackdir;
		public float m;
		public float g;
		public int job;
		public int lang;
		/// <summary>
		/// These explicit zero initializers give the same starting value the other int fields get
		/// by default.
		/// </summary>
		public int bearf = 0;
		public float v1;
		public float v2;
		public float fr;
		public float fl;
		public int attackf;
		public int attackframe;
		public int pdamagef;
		public int damagef;
		public int damageframe = 0;
		public int transf = 0;
		public int transframe = 0;
		public int clearf = 0;
		public int clearframe = 0;
		public int runf;
		public int jumpf;
		public int shagamif;
		public int shagamiframe;
		public int floorf;
		public int floorframe;
		public int senpuf;
		public int startf;
		public int continuef;
		public int animeframe;
		public int animeframe2;
		public int animef;
		public int animef2;
		public int storyf;
		public int cursorf;
		public int pausef;
		public int pauseno;
		public int pauseframe;
		public int nosavef;
		public int guidef;
		public int index;
		public int loadf;
		public int sef;
		public int enemyf;
		public int messagef;
		public int messageframe;

		public int messageno;

		public int messageeno;
		public int doorf;
		public int itemf;
		public int enemyno;
		public int deadcount;
		public int damagecount;
		public int combocount;
		public int healcount;
		public int hadoucount;
		public int layerf;
		public int paturnf;
		public int dirframe;
		public int shopf;
		public int shopmenuno;
		public int shopframe;
		public int battlef;
		public int savedf;
		public int savedframe;
		public int mode;
		public int stage;
		public int stageenemy;
		public int stageenemyd;
		public int score;
		public int highscore;
		public int highstage;
		public int exp1;
		public int exp2;
		public int dashkey;
		public int pausekey;
		public int changekey;
		public int keyframe;
		public int Bkey;
		/// <summary>
		/// Each byte field holds only 0 to 255; byte arithmetic yields int, so storing a result
		/// back needs a cast, which in the default unchecked context wraps, for example 250 plus 10
		/// becomes 4.
		/// </summary>
		public byte alpha;
		public byte alpha1;
		public byte alpha2;
		public byte alpha3;
		public byte alpha4;
		public byte alpha5;
		public byte alpha6;
		public byte alpha7;
		public byte alpha8;
		public byte alpha9;
		public byte alpha10;
		public byte alpha11;
		public byte alpha12;
		public byte alpha13;
		public byte alpha14;
	}
}
