-- A small sample company for the LDAP sync and its example: people matching some of the sample
-- directory's users by employee number (Ann's without the directory's leading zeros), and two
-- custom fields.
INSERT INTO dbo.Person ("First Name", "Last Name", "Active Employee", "Employee Number", "Login", "Email", "Title") VALUES
	('Ann', 'Smith', 1, '101', 'HR\asmith', 'ann.smith@hr.example', 'Director of People'),
	('Robert', 'Jones', 1, '000102', 'HR\bjones', NULL, 'Payroll Specialist'),
	('Cara', 'Diaz', 0, '103', 'HR\cdiaz', 'cara.diaz@hr.example', 'Recruiter'),
	('Frank', 'Moss', 1, '106', NULL, NULL, 'Driver'),
	('Gina', 'Park', 1, NULL, NULL, NULL, 'Intern');
UPDATE dbo.Person SET "ManagerID" = 4 WHERE "PersonID" = 1;
INSERT INTO dbo.CustomField ("Field") VALUES ('Office'), ('Phone');
INSERT INTO dbo.PersonCustomField VALUES (1, 1, 'HQ 1'), (2, 1, 'HQ 2');
