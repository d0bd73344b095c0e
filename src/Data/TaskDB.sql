-- База заданий: образцы заданий, настоящая база заданий недоступна.
-- Билеты 1-3, вопросы 1-20 категорий AB; для билета 1 ещё варианты CD.
CREATE TABLE task (id_task INT PRIMARY KEY, task_type TEXT, card INT, numbers_in_card INT, id_subject INT, num INT,
  text TEXT, answer1 TEXT, answer2 TEXT, answer3 TEXT, answer4 TEXT, answer5 TEXT, "right" INT, comment TEXT, image BLOB);

WITH RECURSIVE
  card(c) AS (SELECT 1 UNION ALL SELECT c + 1 FROM card WHERE c < 3),
  number(n) AS (SELECT 1 UNION ALL SELECT n + 1 FROM number WHERE n < 20)
INSERT INTO task
SELECT (c - 1) * 20 + n, 'AB', c, n, n, c, 'Билет ' || c || ', вопрос ' || n || ': образец задания категорий AB.',
  'Ответ 1', 'Ответ 2', 'Ответ 3', CASE WHEN n % 2 = 0 THEN 'Ответ 4' ELSE '' END, '', (c + n) % 3 + 1,
  'Пояснение к вопросу ' || n || ' билета ' || c || '.', NULL
FROM card, number;

INSERT INTO task
SELECT id_task + 60, 'CD', card, numbers_in_card, id_subject, num, replace(text, 'AB', 'CD'),
  answer1, answer2, answer3, answer4, answer5, "right" % 3 + 1, comment, NULL
FROM task WHERE card = 1;

-- Пустая картинка-заглушка (PNG); первые 10 байт изменены XOR с младшим байтом id_task.
UPDATE task SET image = X'88514F460C0B1B0B0101000D4948445200000001000000010802000000907753DE0000000C49444154789C63F8FFFF3F0005FE02FE0DEF46B80000000049454E44AE426082' WHERE id_task = 1;

-- Якоря регистрации: ключ и вектор DES, код для отправки (send), хэш ключа регистрации.
-- Хэши случайные: это хэши неизвестных ключей, правильного ключа регистрации нет.
CREATE TABLE anchor1 (id INT PRIMARY KEY, key BLOB, iv BLOB, send TEXT, hash BLOB);
INSERT INTO anchor1 VALUES (1, X'20A033E9A5BFCA7A', X'2C5985C3C405C89D', 'Ms4z96ialPYg3B6QCEjHwA==', X'64F02F1B24F7CF56E76556C18029ADEB19FFF44F');
INSERT INTO anchor1 VALUES (2, X'06716D306A0F8B9E', X'0AF9792ACB07570D', 'LA4ugS70+bTawAPw04PA6Q==', X'91F3625D2FB6D1ED08C6CE4BADB7F7DF531C758C');
INSERT INTO anchor1 VALUES (3, X'23D6963A19426298', X'E8C7DAD1FA680C45', 'CveO/sMSoxtrQqbYMWtjjg==', X'C5E64CBEA6291252BB51C3D83B58DAFF4461157D');
INSERT INTO anchor1 VALUES (4, X'C41EE45063876BCA', X'680A47DF193CABBD', 'itZDPHZwCUP8ltcA4on7IA==', X'5F2CFBDF3F50EFF76531E77162C54420387AB3FA');
INSERT INTO anchor1 VALUES (5, X'7BA3D280C5F95F3F', X'E2DD8C08440CE245', 'IWi9jWwTzahjNzrfW9c1pg==', X'02425D2CCB0C1A68A5885DA5C4345ECEDC0A3580');
INSERT INTO anchor1 VALUES (6, X'9C9271A2A41B924A', X'587CAB7F8C72473C', '5qe1ywqSAl4vR1wP0QholQ==', X'A115609A16B22187AD5A7E3C506FBA03B8518546');
INSERT INTO anchor1 VALUES (7, X'7CCCCD69BA9A3C3F', X'CFAB46C77FCA1D2B', 'w0Lt06xlzuyOBPwXliKIjg==', X'D6DA88E99E78F0E31E45867A6A41E3FF51EF8DCB');
INSERT INTO anchor1 VALUES (8, X'E49D08441FE584C7', X'15A07C80A67854A6', 'Aa/OtdsCjQ33ES1P/m9QdQ==', X'5182EDEAD28AEB23BB85363EFC5DC1C237461AD4');
INSERT INTO anchor1 VALUES (9, X'18F7D22133292B87', X'848B6D2B3A10F7A6', 'k81bnhikbcXbA8P5sXbUHw==', X'58577C795651C3D19B55A1CEF7CD837F2E4FC7B3');
INSERT INTO anchor1 VALUES (10, X'8F1CECD8D2ADB830', X'CCD2C10DB0016A0C', 'RbM57juqEn0J2oB8LqHEyQ==', X'D010D9F7161EC55E5F2522825A919643E2957235');
