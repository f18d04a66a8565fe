using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class SaveGame
{
	#region Logic

	/// <summary>
	/// Guardar una variable/clase/estructura/valor en el archivo .dat de su tipo
	/// </summary>
	/// <typeparam name="T">Tipo de la clase que desea guardar</typeparam>
	/// <param name="data">Contenido de la clase que desea guardar</param>
	public static void Save<T>(T data)
	{
		// Appends "/" to persistentDataPath, so GetDirectoryName yields persistentDataPath itself.
		// The folder is created if absent so File.Create cannot fail on a missing directory.
		string path = GetCompleteAndUniquePath();
		DirectoryInfo info = new DirectoryInfo(Path.GetDirectoryName(path));
		if (!info.Exists)
		{
			info.Create();
		}

		BinaryFormatter binaryFormatter = new BinaryFormatter();
		// The file is named after the full type name, so each type has exactly one save file and
		// saving again overwrites it.
		FileStream fileStream = File.Create(path + "/" + typeof(T) + ".dat");
		binaryFormatter.Serialize(fileStream, data);
		fileStream.Close();
	}

	/// <summary>
	/// Cargar el contenido que se haya guardado en el archivo .dat del tipo especificado.
	/// Si el archivo no existe, la función devolverá una nueva instancia de el T que se le haya especificado
	/// </summary>
	/// <typeparam name="T">Tipo de la clase que desea cargar</typeparam>
	/// <returns>Devuelve el objeto leído del archivo .dat de tipo T</returns>
	public static T Load<T>() where T : new()
	{
		// This is the same path rule as Save, so Load, Save and DeleteSaveData always address the
		// same file for a given T.
		string path = GetCompleteAndUniquePath() + "/" + typeof(T) + ".dat";
		if (File.Exists(path))
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			T data;
			using (FileStream fileStream = File.Open(path, FileMode.Open))
			{
				data = (T)binaryFormatter.Deserialize(fileStream);
			}
			Debug.Log(data + " loaded from: " + path);
			return data;
		}
		else
		{
			// With no file yet, a default T is written at once, so later loads read that file
			// instead of creating again.
			T data = new T();
			Save(data);
			Debug.Log(data + " created in: " + path);
			return data;
		}
	}

	public static void DeleteSaveData<T>()
	{
		string path = GetCompleteAndUniquePath() + "/" + typeof(T) + ".dat";
		// A missing file is ignored rather than treated as an error.
		if(File.Exists(path))
		{
			File.Delete(path);
		}
	}

	#endregion

	#region Auxiliar Functions

	/// <summary>
	/// Le devuelve la ruta de guardado acorde a la plataforma que este utilizando en ese momento.
	/// </summary>
	/// <returns>Ruta de guardado</returns>
	private static string GetCompleteAndUniquePath()
	{
		return string.Format("{0}{1}", Application.persistentDataPath, "/");
	}

	#endregion

}
