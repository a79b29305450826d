/*
 * Holds lunch-box choices (main dish, box, apron, two rice-ball slots) in one lazily created
 * instance and maps them to resource names, atlas paths, voice names and positions. Static getters
 * read Instance, pick a fixed list by the current main dish and fall back to the Karaage data for
 * any value outside the enum. Each list-returning getter builds a fresh list per call, so callers
 * may change it freely. Box and apron getters treat 0 as unset and store the first member back
 * into Instance before formatting a path.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Controller.Pavilion08{
	public class Pav08Storage {

		static ZennoVik.ResourceLoader _resourceLoader;

		public static bool IsDebug = false;
		public enum ReleaseEnum : int{
			First = 0,
			Second = 1,
		}
		/// <summary>
		/// Fixed at Second, since nothing shown assigns it; ReleaseVersion and InitStorage only
		/// read it.
		/// </summary>
		ReleaseEnum _release = ReleaseEnum.Second;
		public ReleaseEnum ReleaseVersion{
			get{
				return _release;
			}
		}
		public enum MenuTypeEnum : int{
			Old = 0,
			New = 1,
		}
		/// <summary>
		/// No setter exists, so MenuType always reports New unless this initializer changes.
		/// </summary>
		MenuTypeEnum _menuType =  MenuTypeEnum.New;
		public MenuTypeEnum MenuType{
			get{
				return _menuType;
			}
		}
		/// <summary>
		/// Numbering starts at 1, so a fresh instance's ApronType is 0, which is not a member; the
		/// apron getters rely on that 0 to detect an unset choice.
		/// </summary>
		public enum ApronTypeEnum : int{
			ApronCat = 1,
			ApronSome2 = 2,
			ApronSome3 = 3,
			ApronSome4 = 4,
			ApronSome5 = 5,
		}
		public ApronTypeEnum ApronType{
			get;set;
		}
		public bool isNotFirstTime{
			get;set;
		}

		public enum LunchBoxState:int{
			empty = 0,
			full = 1,
		}

		/// <summary>
		/// Starts at 1 like the apron enum, so 0 means unset. The numeric value is formatted as two
		/// digits into texture paths, e.g. Box6 gives "box06".
		/// </summary>
		public enum LunchBoxTypeEnum :int {
			Box1 = 1,
			Box2 = 2,
			Box3 = 3,
			Box4 = 4,
			Box5 = 5,
			Box6 = 6,
		}

		public LunchBoxTypeEnum LunchBox{
			get;set;
		}

		/// <summary>
		/// Karaage is 0, so a new instance starts with Karaage, the same data every switch below
		/// uses as its default.
		/// </summary>
		public enum MainDishEnum:int{
			Karaage = 0,
			Croquette = 1,
			MeatBall = 2,
		}

		public MainDishEnum Maindish{
			get;set;
		}

		/// <summary>
		/// Zero-based, unlike the box and apron enums; GetRiceballImgName adds 1 to get the image
		/// number.
		/// </summary>
		public enum RiceBallEnum:int{
			Riceball1 = 0,
			Riceball2 = 1,
			Riceball3 = 2,
			Riceball4 = 3,
			Riceball5 = 4,
			Riceball6 = 5,
			Riceball7 = 6,
			Riceball8 = 7,
			Riceball9 = 8,
			Riceball10 = 9,
		}

		public RiceBallEnum Riceball1{
			get;set;
		}

		public RiceBallEnum Riceball2{
			get;set;
		}

		public enum DishTypeEnum:int {
			Main = 0,
			Large= 1,
			Medium = 2,
			Small = 3,

		}

		/// <summary>
		/// Null until a caller assigns an array; nothing in this class creates it.
		/// </summary>
		public string[,] LunchBoxSpace{
			get;set;
		}

		public static string GetRiceballImgName(RiceBallEnum e)
		{
			// Shifts the zero-based value to a one-based number. E.g. Riceball3 (2) becomes 3 and
			// yields "img_lb_ri_03", while Riceball10 (9) becomes 10 and yields "img_lb_ri_10"
			// with no extra padding.
			int num = ((int)e) + 1;
			return string.Format("img_lb_ri_{0:D2}", num);
		}

		/// <summary>
		/// Maps an icon name to a rice ball and stores it in slot 1 when riceball1 is true,
		/// otherwise in slot 2. Matching is exact and case-sensitive, and the names use the "icn_"
		/// prefix, not the "img_" prefix GetRiceballImgName returns. Any name not listed, including
		/// null, falls through to Riceball10.
		/// </summary>
		public static void SetRiceballByImgName(bool riceball1,string imgname)
		{
			RiceBallEnum e;
			if(imgname == "icn_lb_ri_01") 	e = RiceBallEnum.Riceball1;	
			else if(imgname == "icn_lb_ri_02") e = RiceBallEnum.Riceball2;
			else if(imgname == "icn_lb_ri_03") e = RiceBallEnum.Riceball3;
			else if(imgname == "icn_lb_ri_04") e = RiceBallEnum.Riceball4;
			else if(imgname == "icn_lb_ri_05") e = RiceBallEnum.Riceball5;
			else if(imgname == "icn_lb_ri_06") e = RiceBallEnum.Riceball6;
			else if(imgname == "icn_lb_ri_07") e = RiceBallEnum.Riceball7;
			else if(imgname == "icn_lb_ri_08") e = RiceBallEnum.Riceball8;
			else if(imgname == "icn_lb_ri_09") e = RiceBallEnum.Riceball9;
			else e = RiceBallEnum.Riceball10;


			if(riceball1)Instance.Riceball1 = e;
			else Instance.Riceball2 = e;
		}		


		/// <summary>
		/// Gets the lunchbox front texture.
		/// </summary>
		/// <returns>The lunchbox front texture.</returns>
		public static string GetLunchboxFrontTexture()
		{
			LunchBoxTypeEnum e = Instance.LunchBox;
			// A zero box is repaired to Box1 and written back, so the back texture and later
			// readers of LunchBox see the same box. E.g. Box3 gives "Arrange/img_lb_box03_l_msk".
			if((int)e == 0){
				e = LunchBoxTypeEnum.Box1;
				Instance.LunchBox = e;
			}

			string format = "Arrange/img_lb_box{0:D2}_l_msk";
			return string.Format(format,(int)e);	
		}

		/// <summary>
		/// Gets the lunchbox back texture.
		/// </summary>
		/// <returns>The lunchbox back texture.</returns>
		public static string GetLunchboxBackTexture()
		{
			LunchBoxTypeEnum e = Instance.LunchBox;
			if((int)e == 0){
				e = LunchBoxTypeEnum.Box1;
				Instance.LunchBox = e;
			}
			// Same repair as the front texture; the path differs only by the missing "_msk"
			// suffix, so one box value always picks a matching pair.
			string format = "Arrange/img_lb_box{0:D2}_l";
			return string.Format(format,(int)e);	
		}


		/// <summary>
		/// Gets the offset by dish type.
		/// </summary>
		/// <returns>The offset by dish type.</returns>
		public static Vector3 GetOffsetByDishTypeStr(string str)
		{
			// The string match is exact. "Small" or any other text, including null, returns
			// Vector3.zero. The two-argument constructor leaves z at 0, e.g. "Large" gives
			// (100,100,0).
			Vector3 offset = Vector3.zero;
			if(str == "Main"){
				offset = new Vector3(200,100);
			}else if(str == "Large"){
				offset = new Vector3(100,100);
			}else if(str == "Medium"){
				offset = new Vector3(0,100);
			}
			return offset;
		}



		/// <summary>
		/// Gets the mixmat img names.
		/// </summary>
		/// <returns>The mixmat img names.</returns>
		public static List<string> GetMixMatImgNames()
		{
			// Four ingredient icons per dish, in a fixed order; the fourth, "icn_ck_04_sap", is
			// the same for all three dishes.
			switch(Instance.Maindish)
			{
			case MainDishEnum.Karaage:
			default:
				{
					List<string> lis = new List<string>();
					lis.Add("icn_ck_01_ckn");
					lis.Add("icn_ck_02_soy");
					lis.Add("icn_ck_03_sake");		
					lis.Add("icn_ck_04_sap");		
					return lis;
				}
			case MainDishEnum.Croquette:
				{
					List<string> lis = new List<string>();
					lis.Add("icn_ck_05_potato");
					lis.Add("icn_ck_06_onion");
					lis.Add("icn_ck_07_meat");		
					lis.Add("icn_ck_04_sap");		
					return lis;
				}
			case MainDishEnum.MeatBall:
				{
					List<string> lis = new List<string>();
					lis.Add("icn_ck_08_beef");
					lis.Add("icn_ck_06_onion");
					lis.Add("icn_ck_09_egg");		
					lis.Add("icn_ck_04_sap");		
					return lis;
				}
			}
		}

		/// <summary>
		/// Gets the mixmat voice.
		/// </summary>
		/// <returns>The mixmat voice.</returns>
		public static List<string> GetMixMatVoice()
		{
			// Three voice clip names per dish.
			switch(Instance.Maindish)
			{
			case MainDishEnum.Karaage:
			default:
				{
					List<string> lis = new List<string>();
					lis.Add("VO_18_mama");
					lis.Add("VO_20_mama");
					lis.Add("VO_22_mama");
					return lis;
				}
			case MainDishEnum.Croquette:
				{
					List<string> lis = new List<string>();
					lis.Add("VO_37_mama");
					lis.Add("VO_39_mama");
					lis.Add("VO_41_mama");
					return lis;
				}
			case MainDishEnum.MeatBall:
				{
					List<string> lis = new List<string>();
					lis.Add("VO_54_mama");
					lis.Add("VO_56_mama");
					lis.Add("VO_58_mama");
					return lis;
				}
		
			}
		}


		/// <summary>
		/// Gets the mix bowl content image.
		/// </summary>
		/// <returns>The mix bowl content image.</returns>
		public static List<string> GetMixBowlContentImg()
		{
			// Four entries in the same order as GetMixMatImgNames; the ingredient suffixes line up
			// by index (Croquette: potato, onion, meat, sap).
			switch(Instance.Maindish)
			{
			case MainDishEnum.Karaage:
			default:
				{
					List<string> lis = new List<string>();
					lis.Add("img_ma01_bowl_01_ckn");
					lis.Add("img_ma01_bowl_02_soy");
					lis.Add("img_ma01_bowl_03_sake");		
					lis.Add("img_ma01_bowl_04_sap");		
					return lis;
				}
			case MainDishEnum.Croquette:
				{
					List<string> lis = new List<string>();
					lis.Add("img_ma02_bowl_01_potato");
					lis.Add("img_ma02_bowl_02_onion");
					lis.Add("img_ma02_bowl_03_meat");		
					lis.Add("img_ma02_bowl_04_sap");		
					return lis;
				}
			case MainDishEnum.MeatBall:
				{
					List<string> lis = new List<string>();
					lis.Add("img_ma03_bowl_01_beef");
					lis.Add("img_ma03_bowl_02_onion");
					lis.Add("img_ma03_bowl_03_egg");		
					lis.Add("img_ma03_bowl_04_sap");		
					return lis;
				}
			}
		}

		/// <summary>
		/// Gets the mix bowl content atlas string.
		/// </summary>
		/// <returns>The mix bowl content atlas.</returns>
		public static string GetMixBowlContentAtlas()
		{
			// Returns one atlas path for the bowl images. The default label sits with Karaage, so
			// unknown values resolve there.
			switch(Instance.Maindish)
			{
			default:
			case MainDishEnum.Karaage:
				{
					return "Pavilion08/Mix/MixKaraageBowl";
				}
			case MainDishEnum.Croquette:
				{
					return "Pavilion08/Mix/MixCroquetteBowl";
				}
			case MainDishEnum.MeatBall:
				{
					return "Pavilion08/Mix/MixMeatballBowl";
				}
			}
		}




		/// <summary>
		/// Gets the mix bowl mix image.
		/// </summary>
		/// <returns>The mix bowl mix image.</returns>
		public static List<string> GetMixBowlMixImg()
		{
			// Six frames per dish, two for each mix stage 01 to 03. GetMixBowlMixImgAtlas gives
			// the atlas for each index.
			switch(Instance.Maindish)
			{
			case MainDishEnum.Karaage:
			default:
				{
					List<string> lis = new List<string>();
					lis.Add("img_ma01_mix01_01");
					lis.Add("img_ma01_mix01_02");	
					lis.Add("img_ma01_mix02_01");	
					lis.Add("img_ma01_mix02_02");
					lis.Add("img_ma01_mix03_01");
					lis.Add("img_ma01_mix03_02");
					return lis;
				}
			case MainDishEnum.Croquette:
				{
					List<string> lis = new List<string>();
					lis.Add("img_ma02_mix01_01");
					lis.Add("img_ma02_mix01_02");	
					lis.Add("img_ma02_mix02_01");	
					lis.Add("img_ma02_mix02_02");
					lis.Add("img_ma02_mix03_01");
					lis.Add("img_ma02_mix03_02");
					return lis;
				}
			case MainDishEnum.MeatBall:
				{
					List<string> lis = new List<string>();
					lis.Add("img_ma03_mix01_01");
					lis.Add("img_ma03_mix01_02");	
					lis.Add("img_ma03_mix02_01");	
					lis.Add("img_ma03_mix02_02");
					lis.Add("img_ma03_mix03_01");
					lis.Add("img_ma03_mix03_02");
					return lis;
				}
			}
		}

		/// <summary>
		/// Gets the mix bowl mix image atlas.
		/// </summary>
		/// <returns>The mix bowl mix image atlas.</returns>
		public static List<string> GetMixBowlMixImgAtlas()
		{
			// Each atlas is listed twice so index i pairs with GetMixBowlMixImg()[i]. E.g. index
			// 2, "img_ma01_mix02_01", maps to "MixKaraageMix2".
			switch(Instance.Maindish)
			{
			case MainDishEnum.Karaage:
			default:
				{
					List<string> lis = new List<string>();
					lis.Add("Pavilion08/Mix/MixKaraageMix1");
					lis.Add("Pavilion08/Mix/MixKaraageMix1");	
					lis.Add("Pavilion08/Mix/MixKaraageMix2");	
					lis.Add("Pavilion08/Mix/MixKaraageMix2");
					lis.Add("Pavilion08/Mix/MixKaraageMix3");
					lis.Add("Pavilion08/Mix/MixKaraageMix3");
					return lis;
				}
			case MainDishEnum.Croquette:
				{
					List<string> lis = new List<string>();
					lis.Add("Pavilion08/Mix/MixCroquetteMix1");
					lis.Add("Pavilion08/Mix/MixCroquetteMix1");	
					lis.Add("Pavilion08/Mix/MixCroquetteMix2");	
					lis.Add("Pavilion08/Mix/MixCroquetteMix2");
					lis.Add("Pavilion08/Mix/MixCroquetteMix3");
					lis.Add("Pavilion08/Mix/MixCroquetteMix3");
					return lis;
				}
			case MainDishEnum.MeatBall:
				{
					List<string> lis = new List<string>();
					lis.Add("Pavilion08/Mix/MixMeatballMix1");
					lis.Add("Pavilion08/Mix/MixMeatballMix1");	
					lis.Add("Pavilion08/Mix/MixMeatballMix2");	
					lis.Add("Pavilion08/Mix/MixMeatballMix2");
					lis.Add("Pavilion08/Mix/MixMeatballMix3");
					lis.Add("Pavilion08/Mix/MixMeatballMix3");
					return lis;
				}
			}
		}


		/// <summary>
		/// Gets the deepfry mat img names.
		/// </summary>
		/// <returns>The deepfry mat img names.</returns>
		public static List<string> GetDeepfryMatImgNames()
		{
			// Counts differ per dish: five for Karaage, three for Croquette, six for MeatBall.
			// GetDeepfryFryImgNames and GetDeepfryAddMatPos return the same counts, so callers
			// that index across them stay in range.
			switch(Instance.Maindish)
			{
			case MainDishEnum.Karaage:
			default:
				{
					List<string> lis = new List<string>();
					lis.Add("icn_ma01_pwd_01");
					lis.Add("icn_ma01_pwd_02");
					lis.Add("icn_ma01_pwd_03");
					lis.Add("icn_ma01_pwd_04");
					lis.Add("icn_ma01_pwd_05");
					return lis;
				}
			case MainDishEnum.Croquette:
				{
					List<string> lis = new List<string>();
					lis.Add("icn_ma02_pwd_01");
					lis.Add("icn_ma02_pwd_02");
					lis.Add("icn_ma02_pwd_03");
					return lis;
				}
			case MainDishEnum.MeatBall:
				{
					List<string> lis = new List<string>();
					lis.Add("img_ma03_pwd_01");
					lis.Add("img_ma03_pwd_02");
					lis.Add("img_ma03_pwd_03");
					lis.Add("img_ma03_pwd_04");
					lis.Add("img_ma03_pwd_05");
					lis.Add("img_ma03_pwd_06");
					return lis;
				}
			}


		}


		/// <summary>
		/// Gets the deepfry fry img names.
		/// </summary>
		/// <returns>The deepfry fry img names.</returns>
		public static List<string> GetDeepfryFryImgNames()
		{
			// Same per-dish counts as GetDeepfryMatImgNames (5, 3, 6), one fried image per entry.
			switch(Instance.Maindish)
			{
			case MainDishEnum.Karaage:
			default:
				{
					List<string> lis = new List<string>();
					lis.Add("img_ma01_fried_01");
					lis.Add("img_ma01_fried_02");
					lis.Add("img_ma01_fried_03");
					lis.Add("img_ma01_fried_04");
					lis.Add("img_ma01_fried_05");
					return lis;
				}
			case MainDishEnum.Croquette:
				{
					List<string> lis = new List<string>();
					lis.Add("img_ma02_fried_01");
					lis.Add("img_ma02_fried_02");
					lis.Add("img_ma02_fried_03");
					return lis;
				}
			case MainDishEnum.MeatBall:
				{
					List<string> lis = new List<string>();
					lis.Add("img_ma03_fried_01");
					lis.Add("img_ma03_fried_02");
					lis.Add("img_ma03_fried_03");
					lis.Add("img_ma03_fried_04");
					lis.Add("img_ma03_fried_05");
					lis.Add("img_ma03_fried_06");
					return lis;
				}
			}
		}



		/// <summary>
		/// Gets the deepfry fade img names.
		/// </summary>
		/// <returns>The deepfry fade img names.</returns>
		public static List<string> GetDeepfryFadeImgNames()
		{
			// Karaage entries equal its GetDeepfryMatImgNames list. Croquette uses the "img_"
			// prefix here where the mat list uses "icn_".
			switch(Instance.Maindish)
			{
			case MainDishEnum.Karaage:
			default:
				{
					List<string> lis = new List<string>();
					lis.Add("icn_ma01_pwd_01");
					lis.Add("icn_ma01_pwd_02");
					lis.Add("icn_ma01_pwd_03");
					lis.Add("icn_ma01_pwd_04");
					lis.Add("icn_ma01_pwd_05");
					return lis;
				}
			case MainDishEnum.Croquette:
				{
					List<string> lis = new List<string>();
					lis.Add("img_ma02_pwd_01");
					lis.Add("img_ma02_pwd_02");
					lis.Add("img_ma02_pwd_03");
					return lis;
				}
			case MainDishEnum.MeatBall:
				{
					List<string> lis = new List<string>();
					lis.Add("img_ma03_pwd_01");
					lis.Add("img_ma03_pwd_02");
					lis.Add("img_ma03_pwd_03");
					lis.Add("img_ma03_pwd_04");
					lis.Add("img_ma03_pwd_05");
					lis.Add("img_ma03_pwd_06");
					return lis;
				}
			}
		}



		/// <summary>
		/// Gets the deepfry fry voice mat im names.
		/// </summary>
		/// <returns>The deepfry fry voice mat im names.</returns>
		public static List<string> GetDeepfryFryAddMatVoice()
		{
			// Three voice clip names per dish.
			switch(Instance.Maindish)
			{
			case MainDishEnum.Karaage:
			default:
				{
					List<string> lis = new List<string>();
					lis.Add("VO_24_mama");
					lis.Add("VO_27_mama");
					lis.Add("VO_30_mama");
					return lis;
				}
			case MainDishEnum.Croquette:
				{
					List<string> lis = new List<string>();
					lis.Add("VO_43_mama");
					lis.Add("VO_45_mama");
					lis.Add("VO_47_mama");
					return lis;
				}
			case MainDishEnum.MeatBall:
				{
					List<string> lis = new List<string>();
					lis.Add("VO_60_mama");
					lis.Add("VO_63_mama");
					lis.Add("VO_66_mama");
					return lis;
				}
			}
		}



		/// <summary>
		/// Gets the deepfry add mat pos.
		/// </summary>
		/// <returns>The deepfry add mat position.</returns>
		public static List<Vector2> GetDeepfryAddMatPos()
		{
			var e = Instance.Maindish;

			// x is always 195. The y values are mirrored around 0, with one entry per
			// GetDeepfryMatImgNames entry. E.g. Croquette gives 402, 0, -402, and MeatBall gives
			// ±504, ±302, ±100.
			List<Vector2> lis = new List<Vector2>();
			switch(e)
			{
			case MainDishEnum.Karaage:
			default:
				{
					lis.Add(new Vector2(195,485));
					lis.Add(new Vector2(195,241));
					lis.Add(new Vector2(195,-1 ));
					lis.Add(new Vector2(195,-244 ));
					lis.Add(new Vector2(195,-487 ));
				}break;
			case MainDishEnum.Croquette:
				{
					lis.Add(new Vector2(195,402));
					lis.Add(new Vector2(195, 0 ));
					lis.Add(new Vector2(195,-402 ));
				}break;
			case MainDishEnum.MeatBall:
				{
					lis.Add(new Vector2(195, 504));
					lis.Add(new Vector2(195, 302));
					lis.Add(new Vector2(195,100 ));
					lis.Add(new Vector2(195,-100 ));
					lis.Add(new Vector2(195,-302 ));
					lis.Add(new Vector2(195,-504 ));
				}break;

			}
			return lis;
		}



		/// <summary>
		/// Gets the epilogue apron atlas.
		/// </summary>
		/// <returns>The epilogue apron atlas.</returns>
		public static string GetEpilogueApronAtlas()
		{
			ApronTypeEnum e = Instance.ApronType;
			// Zero means unset: ApronCat is stored and the method calls itself once. Recursion
			// stops because ApronCat is 1. The "{0}" format adds no padding, so ApronCat gives
			// "Pavilion08/Epilogue/EpilogueApron1".
			if((int)e == 0)
			{
				Instance.ApronType = ApronTypeEnum.ApronCat;
				return GetEpilogueApronAtlas();
			}
			string str = "Pavilion08/Epilogue/EpilogueApron{0}";

			return string.Format(str,(int)e);
		}

		/// <summary>
		/// Gets the epilogue apron image.
		/// </summary>
		/// <returns>The epilogue apron image.</returns>
		/// <param name="handsUp">If set to <c>true</c> hands up.</param>
		public static string GetEpilogueApronImgName(bool handsUp)
		{
			ApronTypeEnum e = Instance.ApronType;
			// Same unset repair as the atlas getter. Here the apron number is padded to two
			// digits, with 2 for hands up and 1 otherwise; e.g. ApronSome3 with handsUp gives
			// "img_epi_apron_03_2".
			if((int)e == 0)
			{
				Instance.ApronType = ApronTypeEnum.ApronCat;
				return GetEpilogueApronImgName(handsUp);
			}
			var str = "img_epi_apron_{0:D2}_{1}";
			if(handsUp){
				return 	string.Format(str,(int)e,2);
			}
			return 	string.Format(str,(int)e,1);
		}




		/// <summary>
		/// Private, so Instance is the only way to get an object and all static helpers share its
		/// state.
		/// </summary>
		private Pav08Storage(){
		}



		static Pav08Storage _instance = null;
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static Pav08Storage Instance{
			get{
				// Created on first access. Nothing in this class clears _instance, so choices
				// persist until the process ends.
				if(_instance == null){
					_instance = new Pav08Storage();
				}
				return _instance;
			}
		}

		public void InitStorage()
		{

			switch(_release){
			case ReleaseEnum.First:
				{
				}break;
			case ReleaseEnum.Second:
				{
				}break;
			}

		}



	}

}
