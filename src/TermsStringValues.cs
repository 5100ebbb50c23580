/*
 * Holds two long legal texts, a terms-of-service and a privacy policy, as ordered arrays of
 * strings, each paired with a public header string for its title. Each clause or paragraph sits in
 * its own private static field, and type initialization copies those fields, in declaration order,
 * into the two public arrays, which are the only readers of them. Element 0 of each array is a
 * link and the later elements are display text with [b]...[/b] pairs and \n line breaks embedded
 * in the strings. All state is static and set once when the type initializes, and no method here
 * transforms, splits or renders it.
 */
using System;
using System.Linq;

/// <summary>
/// Every data member is static, so callers reach the arrays and headers through the type name, as
/// in TermsStringValues.JalvelorTerms. The class itself is not declared static, so creating an
/// instance still compiles and returns an object with no instance fields and nothing beyond what
/// the static members already expose.
/// </summary>
public class TermsStringValues
{
	/// <summary>
	/// Empty constructor with nothing to set, because the class has no instance fields. The static
	/// strings and arrays do not depend on it: the runtime runs their initializers before any of
	/// them is first read, whether or not an instance is ever created.
	/// </summary>
	public TermsStringValues ()
	{
	}

	/// <summary>
	/// Becomes JalvelorTerms[0], a link rather than a clause, which is why clause numbering starts
	/// one element later. Like every numbered field here, it carries no access modifier and is
	/// therefore private, and it is not readonly. Reassigning it after type initialization would
	/// not change the array, because the array already holds the earlier string reference and
	/// strings are immutable.
	/// </summary>
	static string JalvelorTerms1 = "http://jalvelor.example/termsofuse/";
	/// <summary>
	/// Becomes JalvelorTerms[1] and holds clause "1)"; clause k always sits in field suffix k+1 and
	/// array index k, so here clause 1, suffix 2, index 1. Its [b] pair wraps only the heading word
	/// and the body continues on the same line with no \n. The curly quotes and apostrophes are
	/// non-ASCII characters, so the source file must keep an encoding such as UTF-8 that preserves
	/// them.
	/// </summary>
	static string JalvelorTerms2 = "1) [b]INTRODUCTION[/b]. These terms of use, as amended from time to time, are a legal agreement between Northwind Play Co., d/b/a Jalvelor Studio, its affiliates and any of their respective successors or assigns (collectively, “Jalvelor Studio,” “we” or “us”) and you regarding your use of Jalvelor Studio’s websites or applications created or controlled by Jalvelor Studio (collectively, the “Services”).  The Services are offered to you by Jalvelor Studio and its development and technology partners, suppliers, service providers, licensors and licensees (collectively, “Third Party Providers”) who may assist in the development, hosting, operation, distribution, marketing, privateation or exploitation of the Services.  Your access to and the use of the Services is subject to your acceptance of the terms, conditions, policies and notices contained herein (the “Agreement”).  Your access to and use of the Services staticitutes your acceptance, without modification, of this Agreement and also our Privacy Policy.  In addition, we require your express acceptance to this Agreement and the Privacy Policy, the terms of which are incorporated herein by reference, when you register to access and use the Services.  If you do not agree to be bound by this Agreement or the Privacy Policy, then you are not permitted to register for access or use of the Services and are not to use or access the Services.";
	/// <summary>
	/// Becomes JalvelorTerms[2], clause "2)". Here the bold heading is followed by a period and \n,
	/// so the heading stands on its own line, while JalvelorTerms2 keeps heading and body together;
	/// display code that splits headings from bodies has to handle both shapes.
	/// </summary>
	static string JalvelorTerms3 = "2) [b]GRANT OF LIMITED LICENSE TO USE THE SERVICES[/b].\nSubject to the terms and conditions of this Agreement, you are hereby granted a limited non-exclusive, non-transferable, revocable license during the term of this Agreement to access and use the Services. ALL RIGHTS NOT EXPRESSLY GRANTED IN THIS AGREEMENT ARE RESERVED BY Jalvelor Studio. Jalvelor Studio reserves the right to interrupt all or any aspect of Services from time to time on a regularly scheduled basis or otherwise with or without prior notice, for any reason (or no reason), including, without limitation, in order to perform maintenance. You understand and agree that delays and disruptions of other network transmissions are completely beyond our control. You acknowledge that the Services may also be interrupted for reasons beyond the control of Jalvelor Studio and Jalvelor Studio cannot guarantee that you will be able to access the Services or your User Account (as defined below) whenever you may wish to do so. Jalvelor Studio has the right at any time for any reason or no reason to change and/or eliminate any aspect of the Services as Jalvelor Studio shall determine at its discretion. Solely for purposes of clarity and without limiting or waiving any term or condition set forth elsewhere in this Agreement, we are entitled, with immediate effect, to block your access to the Services where you use the Services in a manner that violates applicable law or in a manner that Jalvelor Studio determines is a breach of this Agreement. Your right to access and use the Services is provided at our discretion, and your account may be suspended or terminated at any time and for any reason. Only individuals may apply for registration, and organizations or companies are not eligible to register for Services without the express written permission of Jalvelor Studio, which it may withhold in its discretion.";
	/// <summary>
	/// Becomes JalvelorTerms[3], clause "3)". A single line with no \n and one [b] pair around the
	/// heading word, the simplest shape in the terms array; any display code for these strings
	/// should at least handle this case.
	/// </summary>
	static string JalvelorTerms4 = "3) [b]ELIGIBILITY[/b]. You are only eligible to register for certain Services if you meet certain requirements as set forth at the time of registration. If you do not meet such requirements, then you may not register for Services.";
	/// <summary>
	/// Becomes JalvelorTerms[4], clause "4)". After the opening paragraph, four sub-clauses a) to
	/// d) each begin after a \n and open with their own [b] pair, so this one string holds five
	/// separate bold runs. The upper-case text in d) is typed that way in the data, not produced by
	/// any formatting.
	/// </summary>
	static string JalvelorTerms5 = "4) [b]USER ACCOUNT[/b]. Certain content and Services that Jalvelor Studio may offer or that you may wish to access will require that you first register with Jalvelor Studio and create an account (“User Account”), although many Services are accessible without the requirement of a User Account.  You must be 13 years or older to create a User Account.  This Agreement applies equally to your access to and use of the Services without establishing a User Account as well as your access to and/or use of the Services for which a User Account is required.\na) [b]Establishing a User Account[/b]. To establish a User Account, you may be required to provide Jalvelor Studio with certain personal information, including without limitation, your first and last name, date of birth, e-mail address, account information for certain third party sites or networks such as Facebook or Twitter, phone numbers (including cell phone numbers), mailing address and zip code that may be used to identify you as an authorized user of the Service. You agree that you will supply accurate information to Jalvelor Studio when requested, and that you will update that information promptly if it changes. Jalvelor Studio reserves all rights to pursue legal action against all persons who misrepresent personal information or who are otherwise untruthful about their identity, and to suspend or cancel User Accounts registered with inaccurate or incomplete information.\nb) [b]Login Information[/b]. During the registration process, you may be required to select a username and a password (collectively, “Login Information”). It is important that you remember your Login Information and that you keep your Login Information in a safe and secure offline location. You may not share or transfer your User Account or the Login Information with anyone other than as expressly set forth in this Agreement. You are responsible for protecting the confidentiality of the Login Information, and you will be responsible for all use of your User Account accessed with your Login Information, whether or not authorized by you. Any unauthorized access, use, distribution or transfer of your User Account or Login Information may result in suspension, termination, or cancellation of your User Account and your access to and use of the Services.\nc) [b]Security of Your User Account and Login Information[/b]. In the event that you become aware of or suspect unauthorized use of your User Account or Login Information or any other breach of security, you agree to immediately notify Jalvelor Studio of such use pursuant to the Notice provision below, and ensure that you secure your User Account, Login Information and computer from unauthorized access and use. Once we are notified of any unauthorized use or breach of security, we will attempt to reset your Login Information, which may require you to provide us with a new username or password. In accordance with our Privacy Policy, we have implemented technical, administrative and physical security measures to help safeguard and prevent unauthorized access, use or disclosure of your personal information. Although we use reasonable efforts to safeguard the security of your personal information, transmissions made on or through the Internet and personal information stored on our servers or the servers of Third Party Providers that we may use are vulnerable to attack and cannot be guaranteed to be secure. In addition, submissions made via email are not protected by encryption and are vulnerable to interception during transmission. Jalvelor Studio hereby disclaims any liability for security breaches, access to or disclosure of your personal information or the unavailability of the Service or any delay or failure to perform resulting from any causes whatsoever.\nd) [b]No Ownership of Your User Account[/b]. YOU AGREE THAT YOU HAVE NO OWNERSHIP OR OTHER PROPERTY INTEREST IN YOUR USER ACCOUNT, AND THAT ALL RIGHTS IN AND TO THE USER ACCOUNTS ARE AND SHALL FOREVER BE OWNED BY AND INURE TO THE BENEFIT OF Jalvelor Studio.";
	/// <summary>
	/// Becomes JalvelorTerms[5], clause "5)". It has two list levels: letters a) to c) with bold
	/// titles and roman items i) to v), each on its own line. No tab or space indentation is
	/// embedded, so any visual nesting must come from whatever displays the text. The body cites
	/// "Section 5", which matches its index 5.
	/// </summary>
	static string JalvelorTerms6 = "5) [b]CODE OF CONDUCT[/b]. Your use of the Services is governed by certain rules (the “Code of Conduct”) maintained and enforced by or on behalf of Jalvelor Studio and to which you (and all users) must adhere. It is your responsibility to know, understand and abide by the Code of Conduct. The following rules are not meant to be exhaustive. In addition to the conduct specified below, Jalvelor Studio reserves the right, in its discretion, to take disciplinary or other measures as it sees fit in response to conduct that it deems unacceptable, including, without limitation, to delete or alter any username or the suspension, termination, or cancellation of your User Account and your access to and use of the Services, or terminate any license granted in this Agreement, for any reason whatsoever. Jalvelor Studio reserves the right to modify the Code of Conduct at any time.\na) [b]Unacceptable Online Conduct[/b]. Any attempt by you to disrupt, or encourage or promote the disruption of the Services may be a violation of criminal and civil laws. You agree that you will not violate any applicable law, rule or regulation in connection with your use of the Services, nor will you interrupt or attempt to interrupt the operation of the Services in any way, including without limitation, the following:\ni) use any unauthorized third-party that intercepts, or otherwise collects, information from or through the Services;\nii) modify or cause to be modified any files that are a part of the Services in any way;\niii) facilitate, create or maintain any unauthorized connection to the Services; or\niv) disrupt or assist in the disruption of any computer used to support the Services or another individual’s access to or use of the Services.\nb) [b]Username Rules[/b]. Jalvelor Studio may change your username, block your registration, remove your username from all aspects the Service, and/or suspend or terminate your access to the Service if Jalvelor Studio determines, at its discretion, that your username is contrary to the terms of this Agreement, including, without limitation, the requirements set forth in this Section 5. You may not use any name:\ni) that belongs to another person with the intent to impersonate that person or that may mislead others to believe you to be the other person an employee of Jalvelor Studio;\nii) that uses vulgar or insulting language or which is otherwise offensive, defamatory, obscene, hateful, or racially, ethnically, or religiously charged, or other language Jalvelor Studio considers objectionable;\niii) that belongs to a popular culture figure, character, celebrity, media personality or any other name protected by a third-party’s trademark(s), service mark, privateity rights or other proprietary rights;\niv) that is, contains, or is substantially similar to, a trademark or service mark, whether registered or not; or\nv) that is related to drugs, sex, alcohol, or criminal activity.\nc) [b]Rules Related to Use of Games, Apps and Other Content available as part of the Services[/b]. If you download or otherwise access a game or application (commonly known as an “app”) or any other content (collectively, “Third Party Channels”) and breach the terms and conditions associated with the access and use of such Third Party Channels, or otherwise use or access such game app or content in a manner that Jalvelor Studio deems inappropriate, then your User Account may be immediately terminated or suspended.";
	/// <summary>
	/// Becomes JalvelorTerms[6], clause "6)". The bold heading is a long sentence ending in a
	/// period and \n, followed by three lettered sub-clauses. The body includes a web link inside
	/// running text; the string holds it as plain characters, so it becomes clickable only if the
	/// display code detects links.
	/// </summary>
	static string JalvelorTerms7 = "6) [b]COMMUNICATION AND OTHER FEATURES AVAILABLE IN CONNECTION WITH GAMES, APPS AND OTHER CONTENT AVAILABLE AS PART OF THE SERVICES[/b].\na) [b]Communication Features[/b]. When using or accessing Third Party Channels, you understand that you may be exposed to messages, information, data, text, software, graphic files, advertising or other materials, whether in written, verbal, electronic, digital, machine-readable or other form (whether now known or hereafter to become known) from other users (“Third Party User Material”) and that you might find such Third Party User Material objectionable. Jalvelor Studio and its Third Party Providers do not control the content of any Third Party User Material and do not guarantee its accuracy, integrity or quality. You understand that any Third Party User Material sent through or appearing on the Third Party Channels is the sole responsibility of those users or persons transmitting such Third Party User Material. This means that you, and not Jalvelor Studio or its Third Party Providers, are entirely responsible for all Third Party User Material that you transmit or receive. Under no circumstances will Jalvelor Studio or its Third Party Providers be liable for any errors or omissions in any Third Party User Material or for any loss or damages of any kind incurred as a result of the access to, downloading, viewing, listening, use of or inability to use any Third Party User Material. Jalvelor Studio and its Third Party Providers have no obligation to monitor or supervise Third Party User Material, and expressly disclaim any representation that they will monitor or supervise such Third Party User Material. You agree that you have no expectation of privacy in connection with any Third Party User Material. You also agree to indemnify and defend and hold Jalvelor Studio and its Third Party Providers harmless from any claim or demand, including reasonable attorneys’ fees, made by any third party due to, or arising out of, your violation of these terms and conditions or your violation of any rights of another.\nb) [b]Purchase Features[/b]. Some applications offered by way of the Services or otherwise referenced on the Jalvelor Studio website may include the ability to make purchases within the application itself (also referred to as “in-app purchases”). This can include the ability to purchase additional content or access additional features without having to leave the application. The device on which you are accessing such applications may include settings that prevent access to certain features or content, which may allow you to turn off the ability to make in-app purchases. For example, Apple, Inc. outlines the steps required to enable restrictions on certain of its devices at http://support.apple.com/kb/HT4213. Please review your settings on your device or seek advice from your data carrier or the manufacturer of your device on how to change your settings or enable restrictions.\nc) [b]Social Network Access[/b]. When using some applications offered by way of the Services or otherwise referenced on the Jalvelor Studio website, you may have the ability to access a social network. If you access a social network, you may need to share information (some of which could be personally identifiable information).";
	/// <summary>
	/// Becomes JalvelorTerms[7], clause "7)". Its later paragraphs are separated by bare \n with no
	/// letter prefix, so a break here starts a new paragraph rather than a list item. Display code
	/// cannot tell the two apart from the \n alone, only from what follows it.
	/// </summary>
	static string JalvelorTerms8 = "7) [b]OWNERSHIP[/b]. Nothing contained in this Agreement shall be staticrued as conferring any license or right, by implication, estoppel or otherwise without the written permission of Jalvelor Studio. You acknowledge that all rights, ownership, intellectual property and title in and to the Services, including without limitation any User Accounts, Login Information, titles, trademarks, trade names, service marks, moral rights, computer code, themes, objects, catch phrases, locations, concepts, artwork, animations, sounds, music, video, photographs, opinions, images, text, audio-visual effects, or methods of operation and any documentation related to any of the aforementioned items (collectively, “Materials”) are owned and controlled by Jalvelor Studio or its Third Party Providers. You may not use, copy, reproduce, create derivative works from, perform, privately display, adapt, upload, modify, edit, publish, post, transmit, participate in the transfer or sale, license, distribute or exploit, in any way whatsoever, the Materials contained in the Services without the express written permission of Jalvelor Studio or its Third Party Providers. Any modification of the Materials or any portion thereof, or unauthorized use of the Materials for any other purpose, staticitutes an infringement of Jalvelor Studio’s, or its Third Party Providers’, copyrights and other proprietary rights and, for clarity, nevertheless are created for Jalvelor Studio or its Third Party Providers’ sole and exclusive benefit, and are owned and controlled by Jalvelor Studio or its Third Party Providers.\nAny and all material of any kind or nature that you may submit (e.g., by uploading or transmitting) via the Services (“User Content”) shall be deemed, and shall remain, the property of Jalvelor Studio or its Third Party Providers from the moment of creation. Accordingly, Jalvelor Studio shall exclusively own all now known or hereafter existing copyrights and all other intellectual property rights to all User Content of every kind and nature, in perpetuity, throughout the universe. To the extent that any of the above may be void or unenforceable, you agree that any and all User Content is hereby irrevocably assigned to Jalvelor Studio or its Third Party Providers, together with all intellectual property rights therein. To the extent any of the User Content is not assignable, by submitting User Content in connection with your access or use of the Services (whether such submission is directly to Jalvelor Studio or to a party associated or affiliated with Jalvelor Studio), you expressly grant Jalvelor Studio or its Third Party Providers an exclusive, irrevocable license to, throughout the universe and in perpetuity, use, copy, reproduce, create derivative works from, perform, privately display, adapt, translate, upload, modify, edit, publish, post, transmit, participate in the transfer or sale, sublicense, distribute or exploit, in any way or purpose whatsoever, any User Content, commercial or otherwise, in any medium now known or hereafter devised, without compensation or credit to the provider of the User Content. You also give up and agree to never assert any claim that any use by Jalvelor Studio or its Third Party Providers of any Materials or User Content violates any of your rights, including but not limited to moral rights, privacy rights, rights to privateity, proprietary or other rights, or rights to credit for the material or ideas set forth therein.\nYou are granted a limited, revocable, and nonexclusive right to create a hyperlink to any Jalvelor Studio website so long as the link does not portray Jalvelor Studio or its products or services or Third Party Providers in a false, misleading, derogatory, or otherwise offensive manner. You may not use any Jalvelor Studio logo or other proprietary graphic or trademark as part of the link without express written permission.";
	/// <summary>
	/// Becomes JalvelorTerms[8], clause "8)". The last bold run spans several \n-separated lines:
	/// [b] opens before the first of them and [/b] closes after the last. Code that splits the
	/// string on \n before reading tags would find an opening tag with no closing tag on that line,
	/// so tags must be resolved across the whole string or carried from line to line.
	/// </summary>
	static string JalvelorTerms9 = "8) [b]DIGITAL MILLENNIUM COPYRIGHT ACT[/b].\na) We respect the intellectual property rights of others and request that users of the Services respect the intellectual property rights of others as well. Pursuant to 17 U.S.C. 512(i) of the United States Copyright Act, we will remove any content that allegedly infringes another party’s copyright and reserve the right to suspend, terminate, or cancel a User Account or a user’s access to and use of the Services if a user is found to be a repeat infringer. If you believe your work has been copied and is accessible through the Services in a way that staticitutes copyright infringement, you may notify our designated copyright agent (specified below) in writing with the following and in the form required by 17 U.S.C. 512 of the United States Copyright Act:\ni) provide your physical or electronic signature;\nii) identify the copyright work that you believe is being infringed;\niii) identify the item in the Services that you think is infringing your work and include sufficient information about where the material is located on the website;\niv) provide us a way to contact you, such as your address, phone number or email address;\nv) provide a statement that you believe in good faith that the item you have identified as infringing is not authorized by the copyright owner, or its agent, or the law; and\nvi) provide a statement by you, made under penalty of perjury, that the information you provide in your notice is accurate, and that you are authorized to act on behalf of the copyright owner whose work is being infringed.\nb) Interim Designation of Agent to Receive Notifications of Claimed Infringement, pursuant to 17 U.S.C. 512(c) of the United States Copyright Act:\n[b]Northwind Play Co., d/b/a Jalvelor Studio\nRe: copyright \n100 Example Street\nAnytown, MA, 00000\ninfo@jalvelor.example[/b]";
	/// <summary>
	/// Becomes JalvelorTerms[9], clause "9)". A single paragraph with a bold heading and no \n; its
	/// text uses a defined term introduced in the earlier clause at index 1, a link that exists
	/// only in the wording, not in code.
	/// </summary>
	static string JalvelorTerms10 = "9) [b]THIRD PARTY WEBSITES[/b]. When accessing and using the Services, you may be directed to third party or external websites that are not affiliated with Jalvelor Studio (“Third Party Websites”). Jalvelor Studio and its Third Party Providers are not responsible for the availability of Third Party Websites, and do not endorse, and are not responsible or liable for any content, advertising, products, or other materials contained on Third Party Websites. Jalvelor Studio has no control over Third Party Websites and therefore your access to any Third Party Websites is at your own risk. Jalvelor Studio and its Third Party Providers shall not be responsible or liable, directly or indirectly, for any damage or loss caused or alleged to be caused by or in connection with the use of, inability to use, or reliance on any content, advertising, products, or other materials contained on Third Party Websites. We recommend that you carefully review any terms and conditions, privacy policies and any other legal documents that may be contained on any Third Party Websites.";
	/// <summary>
	/// Becomes JalvelorTerms[10], clause "10)". From here on the clause prefix has two digits, so
	/// code that reads the number before ")" must not assume a single character; for example "10)"
	/// needs three characters before the space.
	/// </summary>
	static string JalvelorTerms11 = "10) [b]SUBMISSIONS[/b]. If you send us creative suggestions, ideas, notes, drawings, concepts, or other information (collectively the “Submissions”) such Submissions shall be deemed and shall remain the property of Jalvelor Studio in perpetuity. By making any Submission, the sender automatically grants, or warrants that the owner of such material expressly grants, Jalvelor Studio the royalty-free, perpetual, irrevocable, non-exclusive right and license to use, reproduce, modify, adapt, publish, translate, and distribute such material (in whole or in part) throughout the universe and/or to incorporate it in other works in any form, media or technology now known or hereafter developed for any purpose that Jalvelor Studio chooses, whether internal, private, commercial, or otherwise, without any compensation, credit or notice to the sender whatsoever. The sender waives all so-called “moral rights” in all Submissions. The sender further waives the right to make any claims against Jalvelor Studio relating to unsolicited Submissions, including, but not limited to, unfair competition, breach of implied contract and/or breach of confidentiality.";
	/// <summary>
	/// Becomes JalvelorTerms[11], clause "11)". The text points to a notice provision that is the
	/// next element, index 12; that reference is plain wording and nothing in the array ties the
	/// two elements together, so moving either one leaves the reference pointing at the wrong
	/// place.
	/// </summary>
	static string JalvelorTerms12 = "11) [b]CHANGES TO THE AGREEMENT[/b]. Jalvelor Studio reserves the right, at its discretion, to change, modify, add to, supplement or delete any of the terms and conditions of this Agreement at anytime, for any reason, including but not limited to, the availability of any feature of the Services, hours of availability, content, data, software or equipment needed to access the Services. Jalvelor Studio will post a notice of such changes on its website pursuant to the Notice provision below. If any changes to this Agreement are unacceptable to you or cause you to no longer be in compliance with this Agreement, you must immediately stop accessing or using the Services. Your continued use of the Services following any notice of revisions to this Agreement staticitutes your complete and irrevocable acceptance of any and all such changes.";
	/// <summary>
	/// Becomes JalvelorTerms[12], clause "12)". It ends with a multi-line bold block built the same
	/// way as the one in JalvelorTerms9, with [b] before the first line and [/b] after the last, so
	/// the same cross-line tag handling applies here.
	/// </summary>
	static string JalvelorTerms13 = "12) [b]NOTICE[/b]. In accordance with provisions in this Agreement requiring Jalvelor Studio give notice to you, Jalvelor Studio will do so by means of a general notice on its website, electronic mail to your email address on record in your User Account (if you have created a User Account), or by written communication sent by first class mail, postage prepaid, or overnight courier to your address on record (if you have created a User Account), the choice of which being at Jalvelor Studio’s discretion. Any provisions in this Agreement requiring you to give notice to Jalvelor Studio can be done so by means of email to: info@jalvelor.example or by first class mail, postage prepaid, or overnight courier to:\n[b]Northwind Play Co., d/b/a Jalvelor Studio\nRe: copyright \n100 Example Street\nAnytown, MA, 00000[/b]";
	/// <summary>
	/// Becomes JalvelorTerms[13], clause "13)". Mixed-case sentences are followed by all-capitals
	/// sentences within one paragraph; the capitals are literal characters, so changing the case of
	/// the shown text means editing this string, not a style.
	/// </summary>
	static string JalvelorTerms14 = "13) [b]TERMINATION[/b]. Either Jalvelor Studio or you may terminate this Agreement and your User Account at anytime. You may terminate this Agreement and your User Account by contacting Jalvelor Studio and deleting your User Account as set forth in the Privacy Policy and then subsequently no longer accessing or using the Services. Jalvelor Studio may terminate this Agreement by asking you to stop using the Services, and, if necessary by preventing your access to the Services and your User Account. Jalvelor Studio shall have the right to suspend, terminate, cancel, modify, or delete this Agreement at any time for any reason or for no reason, with or without notice to you. IF YOU VIOLATE ANY OF THE TERMS OR CONDITIONS OF THIS AGREEMENT, Jalvelor Studio RESERVES THE RIGHT TO IMMEDIATELY SUSPEND, TERMINATE, OR CANCEL, IN ITS DISCRETION AND WITHOUT NOTICE TO YOU, YOUR USER ACCOUNT OR ACCESS TO THE SERVICES. UPON TERMINATION OF THIS AGREEMENT OR YOUR USER ACCOUNT, YOU WILL HAVE NO FURTHER RIGHTS TO ACCESS OR USE THE SERVICES.";
	/// <summary>
	/// Becomes JalvelorTerms[14], clause "14)". Almost the whole body is in capitals, and it cites
	/// "SECTION 14", which equals its index. Inserting or removing an earlier element would shift
	/// this index while the printed number in the text stays 14.
	/// </summary>
	static string JalvelorTerms15 = "14) [b]WARRANTY DISCLAIMER[/b]. THE SERVICES ARE PROVIDED “AS IS”. NEITHER Jalvelor Studio, ITS THIRD PARTY PROVIDERS, NOR ANY PERSON OR ENTITY INVOLVED IN CREATING, PRODUCING OR DISTRIBUTING ANY MATERIALS IN THE SERVICES, THE SERVICES, OR ANY Jalvelor Studio PRODUCTS, NOR ANY OF THEIR RESPECTIVE DIRECTORS, OFFICERS, EMPLOYEES, SHAREHOLDERS, INVESTORS, PROFESSIONAL REPRESENTATIVES, LICENSORS, LICENSEES OR AGENTS, MAKE ANY WARRANTY WHATSOEVER, INCLUDING WITHOUT LIMITATION, THAT THE SERVICES OR THEIR COMMUNICATION FEATURES WILL BE UNINTERRUPTED, SECURE OR ERROR-FREE, THAT DEFECTS WILL BE CORRECTED, OR THAT THE SERVICES ARE FREE OF VIRUSES OR OTHER HARMFUL COMPONENTS. Jalvelor Studio EXPRESSLY DISCLAIMS ALL WARRANTIES, EXPRESS OR IMPLIED, INCLUDING WITHOUT LIMITATION THE WARRANTIES OF MERCHANTABILITY OR FITNESS FOR ANY PARTICULAR PURPOSE OR USE, AND NON-INFRINGEMENT. Jalvelor Studio DOES NOT WARRANT OR MAKE ANY REPRESENTATIONS REGARDING THE USE, VALIDITY, ACCURACY, SECURITY OR RELIABILITY OF, OR THE RESULTS OF THE USE OF, OR OTHERWISE RESPECTING, THE MATERIALS IN THE SERVICES OR ANY CONTENT, MATERIALS OR SERVICES ON ANY THIRD PARTY WEBSITES. THIS SECTION 14 SHALL SURVIVE ANY EXPIRATION, TERMINATION OR CANCELLATION OF THE SERVICES AND/OR THIS AGREEMENT OR ANY DETERMINATION THAT THIS AGREEMENT OR ANY PORTION OF THIS AGREEMENT IS VOID OR VOIDABLE.";
	/// <summary>
	/// Becomes JalvelorTerms[15], clause "15)". Three paragraphs separated by \n, none with a
	/// letter prefix, and the last one cites "SECTION 15", again the same value as its array index.
	/// </summary>
	static string JalvelorTerms16 = "15) [b]LIMITATION OF LIABILITY[/b]. NEITHER Jalvelor Studio, ITS THIRD PARTY PROVIDERS, NOR ANY PERSON OR ENTITY INVOLVED IN CREATING, PRODUCING OR DISTRIBUTING THE MATERIALS OR THE SERVICES OR ANY Jalvelor Studio PRODUCTS, NOR ANY OF THEIR RESPECTIVE DIRECTORS, OFFICERS, EMPLOYEES, SHAREHOLDERS, INVESTORS, PROFESSIONAL REPRESENTATIVES, LICENSORS, LICENSEES OR AGENTS, SHALL BE LIABLE IN ANY WAY FOR DAMAGE OR LOSS OF ANY KIND, WHETHER FOR BREACH OF CONTRACT, TORTIOUS BEHAVIOR, NEGLIGENCE OR ANY OTHER CAUSE OF ACTION (EVEN IF Jalvelor Studio HAS BEEN ADVISED OF THE POSSIBILITY OF SUCH DAMAGE) RESULTING FROM (A) THE USE OF OR INABILITY TO USE THE SERVICES; (B) THE BREACH OF ANY REPRESENTATION OR WARRANTY (OTHER THAN THE LIMITED PRODUCT WARRANTY SET FORTH IN PARAGRAPH 8, ABOVE); (C) THE DOWNLOADING OF ANY SOFTWARE OWNED OR OPERATED BY Jalvelor Studio OR ANY THIRD PARTY PROVIDER; (D) PERSONAL INJURY OR PROPERTY DAMAGE OF ANY NATURE WHATSOEVER RESULTING FROM YOUR ACCESS TO AND USE OF THE SERVICES OR ANY Jalvelor Studio PRODUCT; OR (E) INTERRUPTIONS OF SERVICE INCLUDING WITHOUT LIMITATION INTERNET SERVICE DISRUPTIONS, SOFTWARE OR HARDWARE FAILURES OR ANY OTHER EVENT WHICH MAY RESULT IN A LOSS OF DATA OR DISRUPTION OF SERVICE.\nIN NO EVENT SHALL Jalvelor Studio, ITS THIRD PARTY PROVIDERS, OR ANY PERSON OR ENTITY INVOLVED IN CREATING, PRODUCING OR DISTRIBUTING THE MATERIALS, THE SERVICES, OR ANY Jalvelor Studio PRODUCTS, OR ANY OF THEIR RESPECTIVE DIRECTORS, OFFICERS, EMPLOYEES, SHAREHOLDERS, INVESTORS, PROFESSIONAL REPRESENTATIVES, LICENSORS, LICENSEES OR AGENTS, BE LIABLE TO YOU OR ANYONE ELSE FOR ANY INDIRECT, INCIDENTAL, SPECIAL, EXEMPLARY, CONSEQUENTIAL OR ANY OTHER DAMAGES RESULTING FROM THE USE OF OR INABILITY TO USE THE SERVICES. Jalvelor Studio DOES NOT WARRANT THAT YOU WILL BE FREE FROM THE BEHAVIOR OF OTHERS YOU MAY DEEM INSULTING, DEMEANING, OFFENSIVE, THREATENING, OBSCENE, LIBELOUS, DEROGATORY OR HARASSING WHILE ACCESSING OR USING THE SERVICES. IN THE EVENT Jalvelor Studio CHOOSES NOT TO TAKE ANY ACTION, TAKES AN ACTION WITH WHICH YOU DO NOT AGREE OR IS UNABLE TO TAKE ANY ACTION FOR ANY REASON WHATSOEVER, IN NO EVENT SHALL Jalvelor Studio ITS THIRD PARTY PROVIDERS, OR ANY PERSON OR ENTITY INVOLVED IN CREATING, PRODUCING OR DISTRIBUTING ANY MATERIALS IN THE SERVICES, OR ANY OF THEIR RESPECTIVE DIRECTORS, OFFICERS, EMPLOYEES, SHAREHOLDERS, INVESTORS, PROFESSIONAL REPRESENTATIVES, LICENSORS, LICENSEES OR AGENTS, BE LIABLE TO YOU OR TO ANY THIRD PARTY FOR ANY INCIDENTAL OR CONSEQUENTIAL DAMAGES, OR EMOTIONAL DISTRESS, OR OTHER DAMAGES, ARISING OUT OF OR IN CONNECTION WITH YOUR USER ACCOUNT OR YOUR ACCESS TO AND USE OF THE SERVICES.\nSOME JURISDICTIONS MAY NOT ALLOW THE LIMITATION OR EXCLUSION OF CERTAIN WARRANTIES OR DISCLAIMERS IN WHICH CASE SOME OF THE WARRANTIES OR DISCLAIMERS PROVIDED IN THIS AGREEMENT MAY NOT BE APPLICABLE. TO THE EXTENT THAT THE LIMITATION OF LIABILITY SET FORTH IN THIS SECTION IS PROHIBITED OR FAILS OF ITS ESSENTIAL PURPOSE, Jalvelor Studio’S TOTAL LIABILITY ARISING FROM THIS AGREEMENT AND SOLE OBLIGATION WITH RESPECT TO DAMAGES SHALL NOT EXCEED ONE HUNDRED UNITED STATES DOLLARS (US$100.00). THIS SECTION 15 SHALL SURVIVE ANY EXPIRATION, TERMINATION OR CANCELLATION OF THE SERVICES AND/OR THIS AGREEMENT OR ANY DETERMINATION THAT THIS AGREEMENT OR ANY PORTION OF THIS AGREEMENT IS VOID OR VOIDABLE.";
	/// <summary>
	/// Becomes JalvelorTerms[16], clause "16)". A single paragraph with a bold heading and no \n,
	/// built the same way as JalvelorTerms4 and JalvelorTerms10.
	/// </summary>
	static string JalvelorTerms17 = "16) [b]FORCE MAJEURE[/b]. Jalvelor Studio shall not be liable for any delay or failure to perform resulting from causes outside the reasonable control of Jalvelor Studio, including without limitation, any failure to perform hereunder due to unforeseen circumstances, such as acts of God, war, terrorism, riots, embargoes, acts of civil or military authorities, fire, floods, earthquakes, tornados, hurricanes, pandemics, accidents, strikes, internet interruption, denial of service attack, hacking or shortages of transportation facilities, fuel, energy, labor or materials.";
	/// <summary>
	/// Becomes JalvelorTerms[17], clause "17)". The first two list markers, a) and b), are followed
	/// directly by text with no space, while c) has one. Code that detects list items by a letter,
	/// a parenthesis and a space would match only the third.
	/// </summary>
	static string JalvelorTerms18 = "17) [b]CONSENT TO MONITOR[/b]. In accordance with the terms and conditions of this Agreement and our Privacy Policy, and for purposes of monitoring and improving our quality of service, identifying Unauthorized Third Party Programs (as defined herein) and enforcing the terms and conditions of this Agreement, you hereby acknowledge and agree that:\na)When you access and use the Services, we may obtain certain information about your computer and its operating system, including but not limited to your IP address(es), browser and browser version, screen resolution, and operating system(s), for purposes of improving the Services, and to enforce the provisions of this Agreement.\nb)We may, with or without notice to you, disclose your Internet Protocol (IP) address, personal information, and other information about you and your activities (i) in response to a request by law enforcement, a court order or other legal process or (ii) if we believe that doing so may protect your safety or the safety of others.\nc) Our websites use Google Analytics, a web analytics service provided by Google, Inc. (“Google”). Google Analytics uses “cookies”, which are text files placed on your computer, to help us analyze how visitors use the Services. The information generated by the cookie about your use of our Services will be transmitted to and stored on Google servers and may be accessed by us. Google uses this information to help us evaluate how our websites are used. Google may also transfer this information to third parties where required to do so by law, or where such third parties process the information on Google’s behalf. By using this website, you consent to the processing of data about you by Google in the manner and for the purposes set out above. Third party sites and services you access through our Services may also employ cookies.";
	/// <summary>
	/// Becomes JalvelorTerms[18], clause "18)". A single paragraph with a bold heading; no \n, no
	/// sub-clauses and no cross-reference by number to other clauses.
	/// </summary>
	static string JalvelorTerms19 = "18) [b]NON-U.S. RESIDENTS[/b]. The Services are controlled and operated by Jalvelor Studio from its offices within the State of Massachusetts, United States of America. Jalvelor Studio makes no representation that the Materials or Services are appropriate or available for use in other locations. Those who choose to access the Services from other locations do so at their own initiative and are responsible for compliance with local laws, if and to the extent local laws are applicable, and payment of any applicable internet fees or fees charged by an internet service provider. Software from the Services is further subject to United States export controls. No software from the Services may be downloaded or otherwise exported or re-exported (i) into (or to a national or resident of) Cuba, North Korea, Iran, Syria, Sudan, or any other country to which the U.S. has embargoed goods or that has been designated by the U.S. Government as a “terrorist supporting” country; or (ii) to anyone on the U.S. Treasury Department’s list of Specially Designated Nationals or the U.S. Commerce Department’s Table of Deny Orders. By using the Services, you represent and warrant that you are not located in, under the control of, or a national or resident of any such country or on any such list.";
	/// <summary>
	/// Becomes JalvelorTerms[19], clause "19)". A single paragraph; it names a feature term in
	/// capitals that no other terms element defines, which does not matter to code because nothing
	/// here resolves terms.
	/// </summary>
	static string JalvelorTerms20 = "19) [b]INDEMNITY[/b]. You agree to indemnify, defend and hold Jalvelor Studio, its Third Party Providers, or any person or entity involved in creating, producing, or distributing any Materials or the Services, or any of their respective directors, officers, employees or agents, harmless from and against any and all damages, costs, losses and expenses, including reasonable attorney fees and court costs relating to or arising directly or indirectly from any suit, claim, demand or settlement based upon your posting or uploading any content using any Communication Feature or your failure to comply with this Agreement or your violation of any third party right or your violation of any law, rule or regulation of the United States or any other country.";
	/// <summary>
	/// Becomes JalvelorTerms[20], clause "20)". A single paragraph with a bold heading and no line
	/// breaks, the second to last of the plain one-line clauses.
	/// </summary>
	static string JalvelorTerms21 = "20) [b]INJUNCTIVE RELIEF[/b]. You agree that a breach of this Agreement will cause irreparable injury to Jalvelor Studio and/or its Third Party Providers for which monetary damages would not be an adequate remedy. Accordingly, Jalvelor Studio shall be entitled to seek and obtain equitable relief, including, without limitation, injunctive relief, in addition to any other remedy to which it may be entitled under this Agreement or applicable law, without the need to post bond or other form of security, or provide proof of damages.";
	/// <summary>
	/// Becomes JalvelorTerms[21], clause "21)", the longest element. Its heading has no trailing
	/// period before the \n, and sub-clauses a) to g) follow. Between b) and c) sits an all-bold,
	/// all-capitals paragraph with no letter of its own. The text cites 21(d) and 21(g) by number,
	/// matching index 21.
	/// </summary>
	static string JalvelorTerms22 = "21) [b]DISPUTE RESOLUTION AND GOVERNING LAW[/b]\na) [b]Informal Resolution[/b]. To expedite resolution and control the cost of any dispute, controversy or claim related to this Agreement or the Privacy Policy (“Dispute”), you and Jalvelor Studio agree to first attempt to negotiate any Dispute (except those Disputes expressly provided below) informally for at least thirty (30) days prior to initiating any arbitration or court proceeding. Such informal negotiations commence upon written notice from one person or entity to the other in accordance with the Notice section above.\nb) [b]Binding Arbitration[/b]. If you and Jalvelor Studio are unable to resolve a Dispute through informal negotiations, either you or Jalvelor Studio may elect to have the Dispute (except those Disputes expressly excluded below) finally and exclusively resolved by binding arbitration. Any election to arbitrate by one party shall be final and binding on the other. The arbitration shall be commenced and conducted under the Commercial Arbitration Rules of the American Arbitration Association (“AAA”) and, where appropriate, the AAA’s Supplementary Procedures for Consumer Related Disputes (“AAA Consumer Rules”), both of which are available at the AAA website www.adr.org. The determination of whether a Dispute is subject to arbitration shall be governed by the Federal Arbitration Act and determined by a court rather than an arbitrator. Your arbitration fees and your share of arbitrator compensation shall be governed by the AAA Rules and, where appropriate, limited by the AAA Consumer Rules. The arbitration may be conducted in person, through the submission of documents, by phone or online. The arbitrator will make a decision in writing, but need not provide a statement of reasons unless requested by a party. The arbitrator must follow applicable law, and any award may be challenged if the arbitrator fails to do so. Except as otherwise provided in this Agreement, you and Jalvelor Studio may litigate in court to compel arbitration, stay proceeding pending arbitration, or to confirm, modify, vacate or enter judgment on the award entered by the arbitrator. The arbitration, or any action to enforce this Agreement or the Privacy Policy may not be combined or joined with any other action or be part of a class action.\n[b]THE PARTIES HEREBY WAIVE THEIR RIGHT TO JURY TRIAL WITH RESPECT TO ALL CLAIMS AND ISSUES ARISING UNDER, IN CONNECTION WITH, TOUCHING UPON OR RELATING TO THIS AGREEMENT, THE BREACH THEREOF AND/OR THE SCOPE OF THE PROVISIONS OF THIS SECTION, WHETHER SOUNDING IN CONTRACT OR TORT, AND INCLUDING ANY CLAIM FOR FRAUDULENT INDUCEMENT THEREOF. YOU UNDERSTAND THAT, ABSENT THIS PROVISION, YOU WOULD HAVE THE RIGHT TO SUE IN COURT AND HAVE A JURY TRIAL.[/b]\nc) [b]Restrictions[/b]. You and Jalvelor Studio agree that any arbitration shall be limited to the Dispute between Jalvelor Studio and you individually. To the full extent permitted by law, (i) no arbitration shall be joined with any other; (ii) there is no right or authority for any Dispute to be arbitrated on a class-action basis or to utilize class action procedures; and (iii) there is no right or authority for any Dispute to be brought in a purported representative capacity on behalf of the general private or any other persons.\nd) [b]Exceptions to Informal Resolution and Binding Arbitration[/b]. You agree that Jalvelor Studio may chose, at its option and discretion, to exclude the following Disputes from (and, as such, the following Disputes will not be subject to) the above provisions concerning informal resolutions and binding arbitration: (i) any Dispute related to or arising from allegations of theft, piracy, invasion of privacy or the unauthorized use of Jalvelor Studio’s or its Third Party Providers’ intellectual property and/or intellectual property rights; and/or (ii) any claim by Jalvelor Studio for injunctive or other equitable relief.\ne) [b]Location and Jurisdiction[/b]. Any arbitration will be initiated in and take place in the County of Middlesex, State of Massachusetts, United States of America. Any Dispute not subject to arbitration (other than claims proceeding in any small claims court), or where no election to arbitrate has been made, including without limitation the Disputes contained in Section 21(d), shall be decided by a court of competent jurisdiction wherever located, including, without limitation, in the County of Middlesex, State of Massachusetts, United States of America, and you and Jalvelor Studio agree to submit to the personal jurisdiction of such courts.\nf) [b]Governing Law[/b]. Except as expressly provided otherwise, this Agreement shall be governed by, and will be staticrued and enforced under, the laws, rules and regulations of the United States of America and the laws, rules and regulations of the State of Massachusetts, excluding conflict of law rules and principles.\ng) [b]Severability[/b]. You and Jalvelor Studio agree that if any portion of this Section 21 (Dispute Resolution and Governing Law) is found illegal or unenforceable (with the exception of 21(d)), that portion shall be severed and the remainder of this section shall be given full force and effect. If Section 21(d) is found to be illegal or unenforceable then neither you nor Jalvelor Studio will elect to arbitrate any Dispute falling within that portion of Section 21(d) found to be illegal or unenforceable and such Dispute shall be decided by a court of competent jurisdiction within the County of Middlesex, State of Massachusetts, United States of America, and you and Jalvelor Studio agree to submit to the personal jurisdiction of that court.";
	/// <summary>
	/// Becomes JalvelorTerms[22], the last element, at index 22, which is Length minus 1 of the
	/// 23-element array. After the clause a \n adds a line that is not a clause. The text lists
	/// section numbers by value, so inserting a clause earlier would also require editing the
	/// numbers here, in JalvelorTerms22 and in the sections that cite themselves.
	/// </summary>
	static string JalvelorTerms23 = "22) [b]MISCELLANEOUS[/b]. Notwithstanding Section 21(g), if any other provision of this Agreement shall be held invalid or unenforceable, in whole or in part, such provision shall be deemed severable from this Agreement, and the validity and enforceability of all other provisions of this Agreement shall not be affected thereby. This Agreement staticitutes the entire agreement between the parties hereto relating to the subject matter hereof and supersedes all prior oral and written and all contemporaneous oral negotiations, commitments and understandings of the parties. Sections 6, 7, 9, 11, 12, 13, 14, 17, 18, 19, 20, 21 and 22 shall survive the expiration, termination or cancellation of the Services and/or this Agreement or any determination that this Agreement or any portion of this Agreement is void or voidable. You may not assign or transfer this Agreement or your rights hereunder, and any attempt to the contrary is void. This Agreement may only be modified as set forth herein. The section headings used herein are for reference only and shall not be read to have any legal effect.\nLast updated: May 1, 2013";



	/// <summary>
	/// Becomes JalvelorPolicys[0], a link like JalvelorTerms1, so the privacy array also starts
	/// with an element that is not a paragraph. Display code written for one array can treat index
	/// 0 the same way in both.
	/// </summary>
	static string JalvelorPolicy1 = "http://jalvelor.example/privacypolicy/";
	/// <summary>
	/// Becomes JalvelorPolicys[1], a one-line revision notice with no [b] pair and no \n. Code that
	/// finds headings by a leading [b] will not treat it as one, so it is shown like an ordinary
	/// paragraph unless index 1 is handled on its own.
	/// </summary>
	static string JalvelorPolicy2 = "Last revised and effective as of: March 28, 2016";
	/// <summary>
	/// Becomes JalvelorPolicys[2], the first body paragraph. No policy element carries an "N)"
	/// prefix, so unlike the terms array the index is the only position marker, and reordering the
	/// list of fields in the array changes what readers see without any visible number changing.
	/// </summary>
	static string JalvelorPolicy3 = "This Privacy Policy relates to information collected online by Northwind Play Co., a sole proprietorship doing business under that name and the name Jalvelor Studio. (“Jalvelor Studio” “we“ or “us” or “our”) through your use of the Jalvelor Studio website at jalvelor.example and any subdomains (the “Site”) and the services, features, and information available on the Site and/or any mobile applications we may offer (together with the Site, along with associated and successor websites, applications, features, information, and services, or any part thereof, the “Service”). This Privacy Policy is incorporated into, a part of, and governed by the Jalvelor Studio Terms of Use. As used herein, “you” and “your” mean a user of the Service and in addition, when the user of the Service is a minor registered by a parent and/or guardian, the terms “you” and “your” also include such parent and/or guardian.";
	/// <summary>
	/// Becomes JalvelorPolicys[3], a plain paragraph with no markup, continuing the introduction
	/// started at index 2; the introduction runs through index 4 before the first bold heading
	/// appears.
	/// </summary>
	static string JalvelorPolicy4 = "You should carefully read this Privacy Policy. By using the Service or permitting your child to use the Service, you are signifying your acceptance of this Privacy Policy. If you do not agree to this Privacy Policy, you may not use the Service and you may not register a minor to use the Service.";
	/// <summary>
	/// Becomes JalvelorPolicys[4], the last of the three introductory paragraphs; the next element,
	/// index 5, is the first to open with a bold heading.
	/// </summary>
	static string JalvelorPolicy5 = "As used in this Privacy Policy, the terms “using” and “processing” information include using cookies on a computer, subjecting the information to statistical or other analysis and using or handling information in any way, including, but not limited to collecting, storing, evaluating, modifying, deleting, using, combining, disclosing and transferring information within our organization or among our affiliates within the United States or internationally.";
	/// <summary>
	/// Becomes JalvelorPolicys[5] and opens a top-level section: an all-capitals bold heading, a
	/// \n, then the body. Top-level headings are all capitals while subsection headings, as at
	/// indexes 6 and 7, are mixed case; case is the only marker, and no structure in code records
	/// the nesting.
	/// </summary>
	static string JalvelorPolicy6 = "[b]WHAT INFORMATION ABOUT ME IS COLLECTED?[/b]\nDepending on your use of the Service, we may collect two types of information: personally identifiable information and non-personally identifiable information.";
	/// <summary>
	/// Becomes JalvelorPolicys[6], a subsection with a mixed-case bold heading, a \n and one body
	/// paragraph; together with index 7 it forms the section opened at index 5.
	/// </summary>
	static string JalvelorPolicy7 = "[b]Personally Identifiable Information[/b]\nPersonally identifiable information is information that identifies you or can be used to identify or contact you. Such information may include your name, address, e-mail address, telephone number, billing and credit card information, and Jalvelor Studio text chats with other users.";
	/// <summary>
	/// Becomes JalvelorPolicys[7], the second subsection of the section at index 5 and one of the
	/// longer single paragraphs; it ends the section, because index 8 opens a new all-capitals
	/// heading.
	/// </summary>
	static string JalvelorPolicy8 = "[b]Non-Personally Identifiable Information[/b]\nNon-personally identifiable information is information, any single item of which, by itself, cannot be used to identify or contact you, including demographic information (such as age, profession, gender, current location, zip code, birth date, or year of birth), IP addresses, browser types, unique device identifiers, device types, requested URL, referring URL, browser language, the pages you view, the date and time of your visit, domain names, your account password, information about the game you are playing, your performance in games you have played, your text chats with other users, and statistical data involving the use of the Service. Certain non-personally identifiable information may be considered a part of your personally identifiable information if it were combined with other identifiers (for example, combining your zip code with your street address) in a way that enables you to be identified. But the same pieces of information are considered non-personally identifiable information when they are taken alone or combined only with other non-personally identifiable information (for example, your viewing preferences).";
	/// <summary>
	/// Becomes JalvelorPolicys[8], a top-level heading that contains parentheses and a question
	/// mark inside the bold run, followed by \n and a short body. Its subsections follow at indexes
	/// 9, 10 and 16 through 17, with plain paragraphs between them.
	/// </summary>
	static string JalvelorPolicy9 = "[b]WHERE AND WHEN IS INFORMATION COLLECTED (INCLUDING THROUGH THE USE OF COOKIES AND ACTION TAGS)?[/b]\nWe will collect personally identifiable information that you submit to us. We may also receive personally identifiable information about you from third parties providing credit and debit card authorization and fraud screening services as part of your use of the Service.";
	/// <summary>
	/// Becomes JalvelorPolicys[9], a subsection whose heading ends with a period inside the [b]
	/// pair rather than after the closing tag, unlike the terms clauses where the period follows
	/// [/b].
	/// </summary>
	static string JalvelorPolicy10 = "[b]Registering to Use the Service and in the Course of Using the Service.[/b]\nYou may be required to establish an account in order to take advantage of certain features of the Service. If so, if you wish to establish an account you will be required to provide us with information (including personally identifiable information and non-personally identifiable information) such as name, e-mail address, and birth date, and we will retain your e-mail address, selected user name, and selected password. We may also receive personally identifiable information about you from third parties providing credit and debit card authorization and fraud screening services if you opt to purchase certain items. In addition, we may obtain your personally identifiable information from you if you identify yourself to us by sending us an e-mail with questions or comments. Also, we will have access to any personally identifiable information that you choose to share through the Service (such as information shared in Jalvelor Studio text chats with other users).";
	/// <summary>
	/// Becomes JalvelorPolicys[10], a subsection heading with a one-sentence body. The next five
	/// elements, indexes 11 to 15, are plain paragraphs of the same subsection, and the next
	/// heading appears at index 16.
	/// </summary>
	static string JalvelorPolicy11 = "[b]Cookies and Action Tags.[/b]\nWe may collect non-personally identifiable information passively using “cookies” and “action tags.”";
	/// <summary>
	/// Becomes JalvelorPolicys[11], a continuation paragraph with no heading. To show the whole
	/// subsection, display code would start at the heading at index 10 and take elements until one
	/// begins with [b] again, that is indexes 10 through 15, stopping at index 16.
	/// </summary>
	static string JalvelorPolicy12 = "“Cookies” are small text files that can be placed on your computer or mobile device in order to identify your Web browser and the activities of your computer on the Service and other websites. Cookies can be used to personalize your experience on the Service (such as dynamically generating content on webpages specifically designed for you), to assist you in using the Service (such as saving time by not having to reenter your name each time you use the Service), to allow us to statistically monitor how you are using the Service to help us improve our offerings, and to target certain advertisements to your browser which may be of interest to you or to determine the popularity of certain content.";
	/// <summary>
	/// Becomes JalvelorPolicys[12], a continuation paragraph of the subsection started at index 10;
	/// it has no markup and no \n, and it contains a quoted word whose quote characters are stored
	/// as typographic, non-ASCII characters.
	/// </summary>
	static string JalvelorPolicy13 = "You do not have to accept cookies to use the Service. Although most browsers are initially set to accept cookies, you may reset your browser to notify you when you receive a cookie or to reject cookies generally. Most browsers offer instructions on how to do so in the ”Help” section of the toolbar. However, if you reject cookies, certain features or resources of the Service may not work properly or at all and you may experience some loss of convenience.";
	/// <summary>
	/// Becomes JalvelorPolicys[13], a continuation paragraph that starts with a quote character
	/// rather than a letter or a [b] tag; a heading check that looks only for a leading [b] still
	/// correctly treats it as body text.
	/// </summary>
	static string JalvelorPolicy14 = "”Action tags,” also known as web beacons or gif tags, are a web technology used to help track website usage information, such as how many times a specific page has been viewed. Action tags are invisible to you, and any portion of the Service, including advertisements, or e-mail sent on our behalf, may contain action tags.";
	/// <summary>
	/// Becomes JalvelorPolicys[14], a one-sentence continuation paragraph within the subsection
	/// that began at index 10.
	/// </summary>
	static string JalvelorPolicy15 = "By using cookies and action tags together, we are able to gain valuable information to improve the Service and measure the effectiveness of our advertising and marketing campaigns.";
	/// <summary>
	/// Becomes JalvelorPolicys[15], the last continuation paragraph of the subsection that began at
	/// index 10; the element after it opens a new bold heading.
	/// </summary>
	static string JalvelorPolicy16 = "Finally, you should be aware that advertisers and other third parties may use their own cookies or action tags when you click on their advertisement or a link to their websites or services on or from the Service. This Privacy Policy does not govern the use of cookies or action tags or the use of your information by such third-party websites or services or providers of third-party advertising.";
	/// <summary>
	/// Becomes JalvelorPolicys[16], a subsection made of one element: heading, \n and a single body
	/// paragraph, with no continuation paragraphs after it.
	/// </summary>
	static string JalvelorPolicy17 = "[b]Log Files.[/b]\nWe also collect non-personally identifiable information through our Internet log files, which record data such as user IP addresses, browser types, domain names, and other anonymous statistical data involving the use of the Service. This information may be used to analyze trends, to administer the Service, to monitor the use of the Service, and to gather general demographic information. We may link this information to personally identifiable information for these and other purposes such as personalizing your experience on the Service and evaluating the Service in general.";
	/// <summary>
	/// Becomes JalvelorPolicys[17], a subsection heading and body that contains doubled spaces
	/// between some sentences; if the display code collapses runs of whitespace, those spacings
	/// disappear.
	/// </summary>
	static string JalvelorPolicy18 = "[b]Public Areas.[/b]\nCurrently the Service permits users to send text chat messages to other users (such as those users they have “friended”).  In the future, the Service may offer other public forums where Service users with similar interests can share information or where members can post questions for others to answer. Text chats and other public forums (collectively, the “Public Areas”) are open to the public and should not be considered private. We therefore advise users not to disclose contact information, including phone number, e-mail address, street address or instant messenger address (within these public areas) that they do not wish to share publicly. We cannot prevent such information from being used in a manner that may violate this Privacy Policy, the law, or your personal privacy. We are not responsible for the results of such postings or for the accuracy of any information contained in those postings.";
	/// <summary>
	/// Becomes JalvelorPolicys[18]. The whole paragraph sits inside one [b] pair with no \n after
	/// the opening run, so it displays fully bold. A rule that treats a leading "[b]...[/b]\n" as a
	/// heading does not match it, because its [/b] comes only at the very end.
	/// </summary>
	static string JalvelorPolicy19 = "[b]Any information you share in a Public Area (including personally identifiable information) is by design open to the public and is not private. You should think carefully before posting any information in any Public Area. What you post can be seen, disclosed to or collected by others and may be used by others in ways we cannot control or predict. As with any public forum on any website, the information you post may also show up in third-party search engines like Google, Yahoo, MSN, and Bing. If you mistakenly post personal information in a Public Area you can send us an e-mail to request that we remove it by contacting us at privacy@jalvelor.example. You should understand that in some cases, we may not be able to remove your personal information.[/b]";
	/// <summary>
	/// Becomes JalvelorPolicys[19], a top-level question heading whose body ends with an
	/// all-capitals sentence; as in the terms array, the capitals are typed in the data.
	/// </summary>
	static string JalvelorPolicy20 = "[b]IS INFORMATION SUBMITTED TO THE PUBLIC AREAS OF THE SERVICE PRIVATE?[/b]\nNo.  Any information shared in the Public Areas (as defined above) of the Service is available to the public, including to all users.  Such information is not protected or treated as confidential, can be used in any manner, and is not subject to this Privacy Policy.  If you wish to keep any information private or proprietary, do not submit it to the Public Areas of the Service.  NOTWITHSTANDING THE FOREGOING, WE HAVE NO RESPONSIBILITY OR LIABILITY IF A USER’S INFORMATION OR IDENTITY IS MISUSED OR STOLEN, OR IF A USER SUFFERS HARM AS A RESULT OF VOLUNTARY DISCLOSURES.";
	/// <summary>
	/// Becomes JalvelorPolicys[20]. Besides the [b] pair it contains square brackets around text
	/// that is not a tag. Display code that parses only [b] and [/b] leaves those brackets as
	/// literal text, while code that strips every bracketed token would remove words from the
	/// sentence.
	/// </summary>
	static string JalvelorPolicy21 = "[b]IS A USER NAME PRIVATE?[/b]\nNo.  A user’s user name is available to the public, including to [all/certain] users, when a user sends text chat messages or posts information in the Public Areas (as defined above) of the Service. When prompted to create a user name, we advise users to use non-personally identifiable information – i.e., select a name that is not similar to a user’s actual name – because such information can be publicly available to [all/certain] users.";
	/// <summary>
	/// Becomes JalvelorPolicys[21], a top-level heading followed by a single body paragraph and no
	/// continuation elements.
	/// </summary>
	static string JalvelorPolicy22 = "[b]DOES JALVELOR STUDIO COLLECT INFORMATION FROM CHILDREN UNDER 13 YEARS OF AGE?[/b]\nWe are committed to protecting the privacy of children. The Service is not designed for or directed to children under the age of 13. We do not collect personally identifiable information from any person we actually know is under the age of 13.";
	/// <summary>
	/// Becomes JalvelorPolicys[22], a top-level heading whose section continues in the two plain
	/// paragraphs at indexes 23 and 24.
	/// </summary>
	static string JalvelorPolicy23 = "[b]WHAT DOES JALVELOR STUDIO DO WITH THE INFORMATION IT COLLECTS?[/b]\nn general, we use the information collected to provide the Service to you and manage your games and account, to help us understand who uses the Service, for internal operations such as operating and improving the Service, and to contact you for customer service (and billing purposes, if necessary).";
	/// <summary>
	/// Becomes JalvelorPolicys[23], a continuation paragraph of the section opened at index 22,
	/// with no heading and no markup.
	/// </summary>
	static string JalvelorPolicy24 = "We may use your information to send you a welcoming e-mail that may confirm your user name and password. If you identify yourself to us by sending us an e-mail with questions or comments, we may use your information (including personally identifiable information) to respond to your questions or comments, and we may file your questions or comments (with your information) for future reference. We may also use the information collected to send announcements and updates regarding the Service or, if applicable, about your billing account status. You will not be able to unsubscribe from these Service announcements and updates as they contain important information relevant to your use of the Service.";
	/// <summary>
	/// Becomes JalvelorPolicys[24], the second and last continuation paragraph of the section
	/// opened at index 22.
	/// </summary>
	static string JalvelorPolicy25 = "We may also use the information gathered to perform statistical analysis of user behavior or to evaluate and improve the Service. We may link some of this information to personally identifiable information for internal purposes or to improve your experience with the Service.";
	/// <summary>
	/// Becomes JalvelorPolicys[25], a top-level heading with a one-sentence body. Its subsections
	/// follow as single elements at indexes 26, 27, 29, 30 and 31, plus one continuation paragraph
	/// at index 28.
	/// </summary>
	static string JalvelorPolicy26 = "[b]WHEN DOES JALVELOR STUDIO DISCLOSE INFORMATION TO THIRD PARTIES?[/b]\nExcept as set forth in this Privacy Policy or our Terms of Use or as specifically authorized by you, we will not disclose any information we gather from you through the Service.";
	/// <summary>
	/// Becomes JalvelorPolicys[26], a subsection with a mixed-case bold heading ending in a period
	/// inside the tags, then one body paragraph.
	/// </summary>
	static string JalvelorPolicy27 = "[b]Laws and Legal Rights.[/b]\nWe may disclose your information (including personally identifiable information) if we believe in good faith that we are required to do so in order to comply with an applicable statute, regulation, rule or law, a subpoena, a search warrant, a court or regulatory order, or other valid legal process. We may disclose personally identifiable information in special circumstances when we have reason to believe that disclosing this information is necessary to identify, contact or bring legal action against someone who may be violating the Jalvelor Studio Terms of Use, to detect fraud, for assistance with a delinquent account, or to protect the safety and/or security of our users, the Service or the general public.";
	/// <summary>
	/// Becomes JalvelorPolicys[27], a subsection whose topic continues in the plain paragraph at
	/// index 28, so showing it completely takes two elements.
	/// </summary>
	static string JalvelorPolicy28 = "[b]Third Parties Generally.[/b]\nWe may provide to third parties non-personally identifiable information, including where such information is combined with similar information of other users of the Service. For example, we might inform third parties regarding the number of unique users who use the Service or the demographic breakdown of our users of the Service.  In addition to the above, when users use our Service, third parties (including commercial partners) may directly collect non-personally identifiable information about our users’ online activities over time and across different websites.";
	/// <summary>
	/// Becomes JalvelorPolicys[28], a continuation paragraph of the subsection at index 27. It
	/// holds two web links inside running text; like the link in JalvelorTerms7 they are plain
	/// characters in the string.
	/// </summary>
	static string JalvelorPolicy29 = "Please note in particular that the Service uses Google Analytics, including its data reporting features.  For information on how Google Analytics collects and processes data, please see the site “How Google uses data when you use our partners' sites or apps”, currently located at www.google.com/policies/privacy/partners/. For information on opting out of Google Analytics, we encourage you to visit Google’s website, including its list of currently available opt-out options presently located at https://tools.google.com/dlpage/gaoptout.";
	/// <summary>
	/// Becomes JalvelorPolicys[29], a single-element subsection with an inline numbered list (1)
	/// and (2) written within one line rather than split by \n, unlike the lettered lists in the
	/// terms array.
	/// </summary>
	static string JalvelorPolicy30 = "[b]Outside Contractors.[/b]\nWe may employ independent contractors, vendors and suppliers (collectively, “Outside Contractors“) to provide specific services and products related to the Service, such as hosting and maintaining the Service, providing credit card processing and fraud screening, and developing applications for the Service. In the course of providing products or services to us, these Outside Contractors may have access to information collected through the Service, including your personally identifiable information. We require that these Outside Contractors agree to (1) protect the privacy of your personally identifiable information consistent with this Privacy Policy, and (2) not use or disclose your personally identifiable information for any purpose other than providing us with the products or services for which we contracted or as required by law.";
	/// <summary>
	/// Becomes JalvelorPolicys[30], a single-element subsection; it refers to a term defined in the
	/// next element, index 31, a reference that exists only in the wording.
	/// </summary>
	static string JalvelorPolicy31 = "[b]Sale of Business.[/b]\nWe reserve the right to transfer information to a third party in the event of a sale, merger or other transfer of all or substantially all of the assets of Jalvelor Studio or any of its Corporate Affiliates (as defined below), or that portion of Jalvelor Studio or any of its Corporate Affiliates to which the Service relates, or in the event that we discontinue our business or file a petition or have filed against us a petition in bankruptcy, reorganization or similar proceeding, provided that the third party agrees to adhere to the terms of this Privacy Policy.";
	/// <summary>
	/// Becomes JalvelorPolicys[31], the last subsection of the section opened at index 25; the next
	/// element starts a new top-level heading.
	/// </summary>
	static string JalvelorPolicy32 = "[b]Affiliates.[/b]\nWe may disclose information (including personally identifiable information) about you to our Corporate Affiliates. For purposes of this Privacy Policy: “Corporate Affiliate“ means any person or entity which directly or indirectly controls, is controlled by or is under common control with Jalvelor Studio, whether by ownership or otherwise; and “control” means possessing, directly or indirectly, the power to direct or cause the direction of the management, policies or operations of an entity, whether through ownership of fifty percent (50%) or more of the voting securities, by contract or otherwise. Any information relating to you that we provide to our Corporate Affiliates will be treated by those Corporate Affiliates in accordance with the terms of this Privacy Policy.";
	/// <summary>
	/// Becomes JalvelorPolicys[32], a top-level heading whose section continues in the plain
	/// paragraph at index 33.
	/// </summary>
	static string JalvelorPolicy33 = "[b]IS THE INFORMATION COLLECTED THROUGH THE SERVICE SECURE?[/b]\nWe want your information (including personally identifiable information) to remain secure. We strive to provide transmission of your information from your computer or mobile device to our servers through techniques that are consistent with industry standards and to employ administrative, physical, and electronic measures designed to protect your information from unauthorized access.";
	/// <summary>
	/// Becomes JalvelorPolicys[33], a continuation paragraph with no markup that ends the section
	/// begun at index 32.
	/// </summary>
	static string JalvelorPolicy34 = "Notwithstanding the above, you should be aware that there is always some risk involved in transmitting information over the Internet. There is also some risk that others could find a way to thwart our security systems. As a result, while we strive to protect your information, we cannot ensure or warrant the security or privacy of any information you transmit to us, and you do so at your own risk.";
	/// <summary>
	/// Becomes JalvelorPolicys[34], a top-level heading and a single body paragraph; no
	/// continuation elements follow before the next heading.
	/// </summary>
	static string JalvelorPolicy35 = "[b]COULD MY INFORMATION BE TRANSFERRED TO OTHER COUNTRIES?[/b]\nPersonally identifiable information collected on the Service may be transferred from time to time to our offices or personnel, or to third parties, located throughout the world, and the Service may be viewed and hosted anywhere in the world, including countries that may not have laws of general applicability regulating the use and transfer of such data. By using the Service and submitting such information on it, you voluntarily consent to the trans-border transfer and hosting of such information. If you are a user accessing the Service from a jurisdiction with laws or regulations governing personal data collection, use, and disclosure that differ from those of the United States, please be advised that all aspects of the Service are governed by the internal laws of the United States and the Commonwealth of Massachusetts, USA, regardless of your location.";
	/// <summary>
	/// Becomes JalvelorPolicys[35]. Besides the heading it has a second [b] pair in the middle of a
	/// sentence, so bold runs are not limited to the start of an element, and display code cannot
	/// assume every [b] marks a heading.
	/// </summary>
	static string JalvelorPolicy36 = "[b]WHAT CHOICES DO I HAVE REGARDING THE COLLECTION, DISCLOSURE AND DISTRIBUTION OF PERSONALLY IDENTIFIABLE INFORMATION?[/b]\nExcept as otherwise described in this Privacy Policy or our [b]Terms of Use[/b], we will only use personally identifiable information for the purposes described above or as otherwise disclosed at the time we request such information from you. You must “opt in“ and give us permission to use your personally identifiable information for any other purpose. You may also change your preference and “opt out“ of receiving certain communications from us by following the directions provided in association with the communication or such other directions we may provide, or by contacting privacy@jalvelor.example.";
	/// <summary>
	/// Becomes JalvelorPolicys[36], a top-level heading with no closing punctuation inside the
	/// tags, followed by \n and a short body.
	/// </summary>
	static string JalvelorPolicy37 = "[b]DO NOT TRACK[/b]\nThe term “Do Not Track” refers to a HTTP header offered by certain web browsers to request that websites refrain from tracking the user. We take no action in response to Do Not Track requests.";
	/// <summary>
	/// Becomes JalvelorPolicys[37], a top-level heading with an inline numbered list, continued by
	/// the plain paragraph at index 38.
	/// </summary>
	static string JalvelorPolicy38 = "[b]CAN I UPDATE OR CORRECT MY PERSONALLY IDENTIFIABLE INFORMATION?[/b]\nYou have the right to request the restriction of certain uses and disclosures of personally identifiable information as follows. You can contact us in order to (1) update or correct your personally identifiable information, (2) change your preferences with respect to communications and other information you receive from us, or (3) delete the personally identifiable information maintained about you on our systems (subject to the following paragraph), by contacting privacy@jalvelor.example or following other directions we may provide. Such updates, corrections, changes and deletions will have no effect on other information that we maintain, or information that we have provided to third parties in accordance with this Privacy Policy prior to such update, correction, change or deletion. To protect your privacy and security, we may take reasonable steps (such as requesting a unique password) to verify your identity before granting you profile access or making corrections. You are responsible for maintaining the secrecy of your unique password and account information at all times.";
	/// <summary>
	/// Becomes JalvelorPolicys[38], the continuation paragraph of the section opened at index 37.
	/// </summary>
	static string JalvelorPolicy39 = "You should be aware that it is not technologically possible to remove each and every record of the information you have provided to us from our system. The need to back up our systems to protect information from inadvertent loss means that a copy of your personally identifiable information may exist in a non-erasable form that will be difficult or impossible for us to locate. After receiving your request, we will use commercially reasonable efforts to update, correct, change, or delete, as appropriate, all personally identifiable information stored in databases we actively use and other readily searchable media as appropriate, as soon as and to the extent reasonably practicable.";
	/// <summary>
	/// Becomes JalvelorPolicys[39], a top-level heading followed by one body paragraph that
	/// contains doubled spaces after some sentences.
	/// </summary>
	static string JalvelorPolicy40 = "[b]HOW WILL I KNOW IF THERE ARE ANY CHANGES TO THIS PRIVACY POLICY?[/b]\nWe may revise this Privacy Policy from time to time.  We will not make changes that result in significant additional uses or disclosures of your personally identifiable information without allowing you to “opt in” to such changes. We may also make non-significant changes to this Privacy Policy that generally will not significantly affect our use of your personally identifiable information, for which your opt-in is not required. We encourage you to check this page periodically for any changes. If any non-significant changes to this Privacy Policy are unacceptable to you, you must immediately contact us and, until the issue is resolved, stop using the Service. Your continued use of the Service following the posting of non-significant changes to this Privacy Policy constitutes your acceptance of those changes.";
	/// <summary>
	/// Becomes JalvelorPolicys[40], a heading followed by a contact block of several short lines
	/// split by \n. Unlike the blocks in JalvelorTerms9 and JalvelorTerms13, no [b] pair spans
	/// these lines, so splitting on \n here leaves no unmatched tags.
	/// </summary>
	static string JalvelorPolicy41 = "[b]WHO DO I CONTACT IF I HAVE ANY PRIVACY QUESTIONS?[/b]\nIf you have any questions or comments about this Privacy Policy or feel that we are not abiding by the terms of this Privacy Policy, please contact our Privacy Agent in any of the following ways:\nBy e-mail:\nprivacy@jalvelor.example\nBy postal mail or courier:\nAttn: Privacy Agent\nNorthwind Play Co.\n100 Example Street\nAnytown, MA 00000";
	/// <summary>
	/// Becomes JalvelorPolicys[41], the last element, at index 41, which is Length minus 1 of the
	/// 42-element array; like index 18 it is wrapped whole in one [b] pair, with doubled spaces
	/// between its sentences.
	/// </summary>
	static string JalvelorPolicy42 = "[b]BY USING THE SERVICE OR PERMITTING YOUR CHILD TO USE THE SERVICE, YOU SIGNIFY YOUR ACCEPTANCE OF THIS PRIVACY POLICY. IF YOU DO NOT AGREE TO THIS PRIVACY POLICY, YOU SHOULD NOT USE THE SERVICE OR PERMIT YOUR CHILD TO USE THE SERVICE.  CONTINUED USE OF THE SERVICE, FOLLOWING THE POSTING OF CHANGES TO THIS PRIVACY POLICY THAT DO NOT SIGNIFICANTLY AFFECT THE USE OR DISCLOSURE OF YOUR PERSONALLY IDENTIFIABLE INFORMATION, MEANS THAT YOU ACCEPT THOSE CHANGES.[/b]";

	/// <summary>
	/// Title paired with JalvelorTerms. It is public, static and not readonly, so any code can
	/// reassign it for all readers; only the naming links it to the array, and nothing in the class
	/// keeps the two in step.
	/// </summary>
	public static string JalvelorTermsHeader = "Terms of Service";
	/// <summary>
	/// Static field initializers run in textual order. This array must be declared after
	/// JalvelorTerms1..23, or it would capture nulls. It has 23 elements: index 0 is the link and
	/// indexes 1..22 hold clauses "1)".."22)". The array is public and its elements are writable,
	/// so any caller can replace entries for all readers.
	/// </summary>
	public static string[] JalvelorTerms = new string[] { 
		JalvelorTerms1,
		JalvelorTerms2,
		JalvelorTerms3,
		JalvelorTerms4,
		JalvelorTerms5,
		JalvelorTerms6,
		JalvelorTerms7,
		JalvelorTerms8,
		JalvelorTerms9,
		JalvelorTerms10,
		JalvelorTerms11,
		JalvelorTerms12,
		JalvelorTerms13,
		JalvelorTerms14,
		JalvelorTerms15,
		JalvelorTerms16,
		JalvelorTerms17,
		JalvelorTerms18,
		JalvelorTerms19,
		JalvelorTerms20,
		JalvelorTerms21,
		JalvelorTerms22,
		JalvelorTerms23
	};

	/// <summary>
	/// Title paired with JalvelorPolicys, declared the same way as JalvelorTermsHeader: public,
	/// static and reassignable by any caller, with nothing in the class tying it to the array it
	/// names.
	/// </summary>
	public static string JalvelorPolicysHeader = "Privacy Policy";

	/// <summary>
	/// Declared after every JalvelorPolicy field, so its initializer reads them after they are
	/// assigned; above them it would store nulls. It has 42 elements and index k holds
	/// JalvelorPolicy(k+1): index 0 the link, index 1 the revision line, then paragraphs. Like
	/// JalvelorTerms, it is public and its elements can be overwritten by any caller.
	/// </summary>
	public static string[] JalvelorPolicys = new string[] { 
		JalvelorPolicy1,
		JalvelorPolicy2,
		JalvelorPolicy3,
		JalvelorPolicy4,
		JalvelorPolicy5,
		JalvelorPolicy6,
		JalvelorPolicy7,
		JalvelorPolicy8,
		JalvelorPolicy9,
		JalvelorPolicy10,
		JalvelorPolicy11,
		JalvelorPolicy12,
		JalvelorPolicy13,
		JalvelorPolicy14,
		JalvelorPolicy15,
		JalvelorPolicy16,
		JalvelorPolicy17,
		JalvelorPolicy18,
		JalvelorPolicy19,
		JalvelorPolicy20,
		JalvelorPolicy21,
		JalvelorPolicy22,
		JalvelorPolicy23,
		JalvelorPolicy24,
		JalvelorPolicy25,
		JalvelorPolicy26,
		JalvelorPolicy27,
		JalvelorPolicy28,
		JalvelorPolicy29,
		JalvelorPolicy30,
		JalvelorPolicy31,
		JalvelorPolicy32,
		JalvelorPolicy33,
		JalvelorPolicy34,
		JalvelorPolicy35,
		JalvelorPolicy36,
		JalvelorPolicy37,
		JalvelorPolicy38,
		JalvelorPolicy39,
		JalvelorPolicy40,
		JalvelorPolicy41,
		JalvelorPolicy42
	};

}
