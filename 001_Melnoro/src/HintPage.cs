using System.Collections.Generic;
using System.Xml;
using Melnoro.Utilities;

/// <summary>
/// A question in the player's hint book whose answers are revealed one at a time. The question
/// and answers are translation keys made from the uuid: "Hint_{uuid}_Question" and
/// "Hint_{uuid}_Answer{n}", n counting from 1. bagIndex keeps separate hint books apart.
/// </summary>
public class HintPage : IXmlSerializable
{
	public string uuid;
	public int totalAnswers;
	public int bagIndex = 1;
	private int totalRevealedAnswers;

	public HintPage()
	{
	}

	public HintPage(string uuid, int totalAnswers, int totalRevealedAnswers, int bagIndex)
	{
		this.uuid = uuid;
		this.totalAnswers = totalAnswers;
		this.totalRevealedAnswers = System.Math.Min(totalRevealedAnswers, totalAnswers);
		this.bagIndex = bagIndex;
	}

	/// <summary>
	/// Reveals the next answer; nothing happens once all answers are shown.
	/// </summary>
	public void RevealAnswer()
	{
		if (totalRevealedAnswers < totalAnswers)
		{
			totalRevealedAnswers++;
		}
	}

	public int GetTotalRevealedAnswers()
	{
		return totalRevealedAnswers;
	}

	public string GetQuestionKey()
	{
		return "Hint_" + uuid + "_Question";
	}

	/// <summary>
	/// The keys of the answers revealed so far, first answer first.
	/// </summary>
	public IList<string> GetRevealedAnswers()
	{
		List<string> answers = new List<string>();
		for (int i = 1; i <= totalRevealedAnswers; i++)
		{
			answers.Add("Hint_" + uuid + "_Answer" + i);
		}
		return answers;
	}

	public void Serialize(XmlElement e)
	{
		PosXml.WriteParameter(e, "uuid", uuid);
		PosXml.WriteInt(e, "totalAnswers", totalAnswers);
		PosXml.WriteInt(e, "totalRevealedAnswers", totalRevealedAnswers);
		PosXml.WriteInt(e, "bagIndex", bagIndex);
	}

	public void Deserialize(XmlElement e)
	{
		uuid = PosXml.ReadParameter(e, "uuid");
		totalAnswers = PosXml.ReadInt(e, "totalAnswers", 0);
		totalRevealedAnswers = PosXml.ReadInt(e, "totalRevealedAnswers", 0);
		bagIndex = PosXml.ReadInt(e, "bagIndex", 1);
	}
}
