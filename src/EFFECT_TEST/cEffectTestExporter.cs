/*
 * Reads and writes the animation event text file for one nation, which lives in a folder named by
 * its language code. Load passes the file's text to cAnimationData.Load, and Export writes
 * cAnimationData.GetExportString with "|" as the separator.
 */
using System.IO;

namespace EFFECT_TEST
{
	public class cEffectTestExporter
	{
		public	static	string	GetNationCode( ENation nation ){
			switch(nation){
			case ENation.Korea:		return "kr";
			case ENation.China:		return "ch";
			case ENation.Japan:		return "jp";
			case ENation.English:	return "en";
			}
			// Any other nation value falls back to the Korea code.
			return "kr";
		}

		private	string	GetPath( ENation nation ){
			// For Japan the path is Assets/ExportFiles/jp/db/animation_event.txt, relative to the
			// working directory.
			string path = "Assets/ExportFiles/";
			string dataPath = "/db/animation_event.txt";
			path += GetNationCode( nation );
			path += dataPath;
			return	path;
		}

		public	cAnimationData	Load( ENation nation ){
			string path = GetPath( nation );
			// FileMode.Open throws when the file is missing.
			FileStream fileStream = new FileStream(path, FileMode.Open);
			StreamReader sr = new StreamReader(fileStream);
			string text = sr.ReadToEnd();
			sr.Close();
			fileStream.Close();
			cAnimationData data = new cAnimationData();
			data.Load( text );
			return	data;
		}
							
		public	void	Export( ENation nation, cAnimationData data ){
			string text = data.GetExportString( "|" );
			string path = GetPath( nation );
			//파일삭제
            if (File.Exists(path)){
                // The old file has to go first, because FileMode.CreateNew throws when the file
                // already exists.
                File.Delete(path);
            }
            FileStream fileStream = new FileStream(path, FileMode.CreateNew);
            StreamWriter sw = new StreamWriter(fileStream);
			sw.Write( text );
			sw.Close();
			fileStream.Close();
		}
	}
}
